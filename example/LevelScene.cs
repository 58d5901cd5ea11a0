// The level scenes lvl_<level>_<section>, built in code: flat ground, the car start, zombies, a big
// zombie, crates, a barrel, pool placeholders, pooled effects, the camera with its pool trigger, the
// dashboard, the level UI with its buttons, and the checkpoint at the section's end.
using UnityEngine;
using static SceneKit;

static class LevelScene
{
    /// <summary>
    /// Turns a layer name into its number. Every name used here is one that Program.SetUpLayers
    /// defines from layer 8 on, and each is looked up exactly as spelled, "Barel" included.
    /// </summary>
    static int Layer(string name) { return LayerMask.NameToLayer(name); }

    /// <summary>
    /// Builds one level section. level and section only choose the checkpoint's x through
    /// Utils.GetSectionDistance, so every section has the same layout. Program registers this for
    /// lvl_1_1 through lvl_4_3.
    /// </summary>
    public static void Build(int level, int section)
    {
        // Created first because lc is handed on below to the camera follower, the dashboard, the
        // UI and the checkpoint.
        var lcGO = new GameObject("LevelController") { tag = "LevelController" };
        var lc = lcGO.AddComponent<LevelController>();
        lc.carStartPoint = Child(lcGO, "carStartPoint").transform;

        // The 700 by 2 box is centred at (300, -1), so it spans x -50 to 650 with its top edge at
        // y 0. A zombie at y 0.9 with a 1.8-high box has its bottom exactly on that edge.
        var ground = new GameObject("ground") { layer = Layer("Ground") };
        ground.transform.position = new Vector3(300, -1, 0);
        ground.AddComponent<BoxCollider2D>().size = new Vector2(700, 2);

        // The camera starts at the same (4, 1, -10) that the follower gets as cameraOffSet.
        // Orthographic size 5 shows 10 units of height.
        var camGO = new GameObject("Main Camera") { tag = "MainCamera" };
        camGO.transform.position = new Vector3(4, 1, -10);
        camGO.AddComponent<Camera>().orthographicSize = 5f;
        var tkCamera = camGO.AddComponent<tk2dCamera>();
        var followGO = new GameObject("cameraFollows");
        var follow = lc.cameraFollows = followGO.AddComponent<CameraFollows>();
        follow._camera = tkCamera;
        follow.cameraOffSet = new Vector3(4, 1, -10);
        follow.backgroundSize = 20;
        follow.parallax = Child(followGO, "parallax").transform;
        follow.layers = new Transform[3];
        // Three backgrounds sit at x -20, 0 and 20 (-20 + 20 * i), one backgroundSize of 20 apart,
        // all under the parallax child.
        for (int i = 0; i < 3; i++) follow.layers[i] = Sprite(follow.parallax.gameObject, "background" + (i + 1), "background", -20 + 20 * i, 0).transform;
        Fill(follow);
        // The pool trigger is made as a child of the camera object, so it travels with the camera.
        BuildPools(camGO);

        BuildDashboard(lc);
        BuildUI(lc);

        // Two zombies walk the ground at x 30 and 45 and a big one at x 70. Only the normal ones
        // return their component.
        Zombie(30, false);
        Zombie(45, false);
        Zombie(70, true);
        Prefabs.Crate("crate", 90);
        // The barrel has its own Rigidbody2D and CircleCollider2D. Its ExplosionForce gets the
        // graphics sprite, an explosion child and that child's ParticleSystem.
        var barrel = new GameObject("barrel") { layer = Layer("Barel") };
        barrel.transform.position = new Vector3(130, 0, 0);
        barrel.AddComponent<Rigidbody2D>();
        barrel.AddComponent<CircleCollider2D>();
        var explosion = barrel.AddComponent<ExplosionForce>();
        explosion.force = 10f;
        explosion.barelGraphics = Sprite(barrel, "barelGraphics", "barrel").gameObject;
        explosion.explosionGameObject = Child(barrel, "explosion");
        explosion.explosionParticles = explosion.explosionGameObject.AddComponent<ParticleSystem>();
        Fill(explosion);
        // This zombie is stopped with speed 0 between the barrel at 130 and the crate at 134.5.
        // The result can be dereferenced only for a normal zombie, since the big kind returns
        // null.
        Zombie(132.5f, false).speed = 0;
        Prefabs.Crate("crateByBarrel", 134.5f);
        // A pool field such as op_WoodPlank_1 gets a template named WoodPlank_1 in BuildPools,
        // which is the name of the placeholder at x 175.
        Placeholder("box1_c1_b", 160);
        Placeholder("WoodPlank_1", 175);
        Placeholder("WoodPlank_2", 185);

        // The trigger is 1 wide and 20 high, centred at y 5, so it spans y -5 to 15 across the
        // whole road height at that x.
        var checkpointGO = new GameObject("checkpoint");
        checkpointGO.transform.position = new Vector3(Utils.GetSectionDistance(level, section), 5, 0);
        var trigger = checkpointGO.AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        trigger.size = new Vector2(1, 20);
        checkpointGO.AddComponent<Checkpoint>().levelController = lc;
    }

    /// <summary>
    /// Each zombie's centre y is half its box height (0.9 for 1.8, 1.2 for 2.4), so both kinds
    /// stand on the ground's top at y 0.
    /// </summary>
    static Zombie Zombie(float x, bool big)
    {
        var go = new GameObject(big ? "bigZombie" : "zombie") { layer = Layer("Zombie") };
        go.transform.position = new Vector3(x, big ? 1.2f : 0.9f, 0);
        var rb = go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>().size = big ? new Vector2(1.2f, 2.4f) : new Vector2(0.6f, 1.8f);
        go.AddComponent<MeshRenderer>();
        // The goal starts 200 to the left of the zombie. It is then detached, so it no longer
        // moves with the zombie.
        var goal = Child(go, "goal", -200, 0);
        goal.transform.SetParent(null);
        // The big kind returns null, so callers may use the result only for a normal zombie.
        if (big)
        {
            var bz = go.AddComponent<BigZombie>();
            bz._rigidbody2D = rb;
            bz.goal = goal.transform;
            return null;
        }
        var z = go.AddComponent<Zombie>();
        z._rigidbody2D = rb;
        z.goal = goal.transform;
        return z;
    }

    /// <summary>
    /// The placeholder gets only a BoxCollider2D on PoolPlaceholder. SetUpLayers lets that layer
    /// collide with nothing but PoolTrigger, so cars, zombies and the ground pass through it while
    /// the camera's trigger still meets it.
    /// </summary>
    static void Placeholder(string name, float x)
    {
        var go = new GameObject(name) { layer = Layer("PoolPlaceholder") };
        go.transform.position = new Vector3(x, 0.5f, 0);
        go.AddComponent<BoxCollider2D>();
    }

    /// <summary>The camera's trigger, ahead of its right edge, with a pool for each placeholder name.</summary>
    static void BuildPools(GameObject camGO)
    {
        // The Kinematic body gives the trigger its contacts without letting it fall under gravity.
        // The placeholders carry no Rigidbody2D of their own.
        var triggerGO = Child(camGO, "poolTrigger", 12, 0);
        triggerGO.layer = Layer("PoolTrigger");
        triggerGO.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var box = triggerGO.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        // At 2 wide and 20 high, the trigger reaches every placeholder height as the camera
        // passes.
        box.size = new Vector2(2, 20);
        var pools = triggerGO.AddComponent<CameraPoolTrigger>();
        // Every public field of CameraPoolTrigger is wired by its type. A GameObject field gets a
        // crate prefab named after the field, an EZObjectPool field gets a pool child of the same
        // name, and fields of any other type stay unset.
        foreach (var f in typeof(CameraPoolTrigger).GetFields())
        {
            if (f.FieldType == typeof(GameObject)) f.SetValue(pools, Prefabs.Crate(f.Name).AsPrefab());
            else if (f.FieldType == typeof(EZObjectPools.EZObjectPool))
            {
                var pool = Child(triggerGO, f.Name).AddComponent<EZObjectPools.EZObjectPool>();
                // Each pool holds two objects. Only the plank pools get a Template and instantiate
                // on Awake; the other pools get no Template here.
                pool.PoolSize = 2;
                if (f.Name.StartsWith("op_WoodPlank"))
                {
                    // Substring(3) drops the op_ prefix, and a name ending in 2 gets particles. So
                    // op_WoodPlank_2 gives WoodPlank_2 with dust, and op_WoodPlank_1 gives
                    // WoodPlank_1 with a timed disable.
                    pool.Template = Prefabs.Plank(f.Name.Substring(3), f.Name.EndsWith("2"));
                    pool.InstantiateOnAwake = true;
                }
                f.SetValue(pools, pool);
            }
        }
    }

    /// <summary>
    /// The three hands lie along y -4 at x -2, 0 and 2 and share the hand sprite. The fuel icon
    /// sits half a unit above the fuel hand.
    /// </summary>
    static void BuildDashboard(LevelController lc)
    {
        var dashGO = new GameObject("dashboard");
        var dash = lc.dashboardController = dashGO.AddComponent<DashboardController>();
        dash.fuelHand = Sprite(dashGO, "fuelHand", "hand", -2, -4).gameObject;
        dash.speedHand = Sprite(dashGO, "speedHand", "hand", 0, -4).gameObject;
        dash.turboHand = Sprite(dashGO, "turboHand", "hand", 2, -4).gameObject;
        dash.fuelIcon = Sprite(dashGO, "fuelIcon", "fuel", -2, -3.5f);
    }

    /// <summary>
    /// Builds the level UI and hands it to the controller. Several steps read an object that an
    /// earlier Fill assigned, so those steps must keep their order.
    /// </summary>
    static void BuildUI(LevelController lc)
    {
        var uiGO = new GameObject("levelUI");
        var ui = lc.levelUIController = uiGO.AddComponent<LevelUIController>();
        ui.levelMusicController = Fill(Child(uiGO, "levelMusicController").AddComponent<LevelMusicController>());
        ui.uiCamera = Child(uiGO, "uiCamera").AddComponent<Camera>();
        ui.pointA = Child(uiGO, "pointA", -8, 4).transform;
        ui.pointB = Child(uiGO, "pointB", 8, 4).transform;
        ui.lineRenderer = Child(uiGO, "distanceLine").AddComponent<LineRenderer>();
        ui.redLineRenderer = Child(uiGO, "drivenLine").AddComponent<LineRenderer>();
        // Each marker is set through reflection. Every name must be a public field of
        // LevelUIController, spelled as here (carPositonMarker included); otherwise GetField
        // returns null and SetValue throws.
        foreach (var marker in new[] { "checkpoint1", "checkpoint2", "bestDistanceMarker", "carPositonMarker", "skullIcon" })
            typeof(LevelUIController).GetField(marker).SetValue(ui, Sprite(uiGO, marker, marker).gameObject);
        ui.checkpoint3 = Child(uiGO, "checkpoint3");

        // The two rotation buttons share RotateKeysUp and both target the UI object.
        var gas = Button(uiGO, uiGO, "", "AddGas", "GasUp");
        Button(uiGO, uiGO, "", "RotateBack", "RotateKeysUp");
        Button(uiGO, uiGO, "", "RotateFront", "RotateKeysUp");
        Button(uiGO, uiGO, "ShowPause");
        ui.turboButton = Sprite(uiGO, "turboButton", "turbo_button").gameObject;
        // Two buttons go under the turbo sprite: one with UseTurbo and TurboUp, and one with
        // ShowTurboTutWindow.
        Button(ui.turboButton, uiGO, "", "UseTurbo", "TurboUp");
        Button(ui.turboButton, uiGO, "ShowTurboTutWindow");
        ui.turboTutGO = Child(uiGO, "turboTutGO", 0, 0, false);
        Fill(ui, ui.turboTutGO, "turboTut1Text", "turboTut2Text", "turboTut3Text");
        Button(ui.turboTutGO, uiGO, "HideTurboTutWindow");
        ui.ammunationCounter = Child(uiGO, "ammunationCounter");
        ui.ammunationText = Text(ui.ammunationCounter, "ammunationText");

        ui.resultScreen = Child(uiGO, "resultScreen", 0, 0, false);
        ui.resultScreenBgSprite = Child(ui.resultScreen, "resultScreenBg").AddComponent<tk2dSprite>();
        // The result screen's background starts fully transparent.
        ui.resultScreenBgSprite.color = new Color(0, 0, 0, 0);
        ui.resultScreenWindow = Child(ui.resultScreen, "resultScreenWindow", 0, 7);
        Fill(ui, ui.resultScreenWindow, "distanceText", "distanceValue", "distancePriceText", "zombiesHitText", "zombiesHitValue",
            "zombiesHitPriceText", "avgSpeedText", "avgSpeedValue", "avgSpeedPriceText", "totalPriceText", "totalPrice", "progressBar",
            "maxDistanceMarkerOnProgressBar", "resultScreenStageText", "resultScreenDistanceText", "resultScreenZombiesHitText",
            "resultScreenAvarageSpeedText", "resultScreenTotalCashText", "resultScreenGarageBtnText");
        // This must follow the Fill above, which is the only step that gives progressBar a value.
        // The bar is set to 4 by 0.3.
        ui.progressBar.size = new Vector2(4, 0.3f);
        Button(ui.resultScreenWindow, uiGO, "BackToGarage");

        ui.UiBlockerGamePause = Child(uiGO, "UiBlockerGamePause", 0, 0, false);
        ui.pauseScreen = Child(uiGO, "pauseScreen", 0, 0, false);
        ui.pauseBackgroundSprite = Child(ui.pauseScreen, "pauseBackground").AddComponent<tk2dTiledSprite>();
        ui.pauseWindow = Child(ui.pauseScreen, "pauseWindow", 0, -3.4f);
        Fill(ui, ui.pauseWindow, "pauseWindowHeaderText", "pauseResumeBtnText", "pauseInstructionBtnText", "pauseGarageBtnText");
        // Each sound toggle is a button with a background sprite, plus a "disabled" sprite beneath
        // that background.
        ui.musicBtnBg = Sprite(Button(ui.pauseWindow, uiGO, "TurnOnOffMusic").gameObject, "musicBtnBg");
        ui.disabledMusicGO = Sprite(ui.musicBtnBg.gameObject, "disabledMusicGO", "disabled").gameObject;
        ui.soundBtnBg = Sprite(Button(ui.pauseWindow, uiGO, "TurnOnOffSounds").gameObject, "soundBtnBg");
        ui.disabledSoundGO = Sprite(ui.soundBtnBg.gameObject, "disabledSoundGO", "disabled").gameObject;
        Button(ui.pauseWindow, uiGO, "HidePause");
        Button(ui.pauseWindow, uiGO, "ShowInstructions");
        Button(ui.pauseWindow, uiGO, "BackToGarage");

        ui.UiBlockerPauseInstructions = Child(uiGO, "UiBlockerPauseInstructions", 0, 0, false);
        ui.instructionScreen = Child(uiGO, "instructionScreen", 0, 0, false);
        ui.instructionBackgroundSprite = Child(ui.instructionScreen, "instructionBackground").AddComponent<tk2dTiledSprite>();
        ui.instructionWindow = Child(ui.instructionScreen, "instructionWindow", 0, -3.4f);
        Fill(ui, ui.instructionWindow, "instructionWindowHeaderText", "instructionTextScrollArea");
        // This reads instructionTextScrollArea, which the Fill just above assigns, so it has to
        // stay after that call.
        ui.instructionText = Text(ui.instructionTextScrollArea.gameObject, "instructionText");
        Button(ui.instructionWindow, uiGO, "HideInstructions");

        // The three text lines sit at y 2, 1.5 and 1, half a unit apart, and are switched off
        // right after creation.
        ui.text1 = Text(uiGO, "text1", "", 0, 2);
        ui.text2 = Text(uiGO, "text2", "", 0, 1.5f);
        ui.text3 = Text(uiGO, "text3", "", 0, 1);
        foreach (var t in new[] { ui.text1, ui.text2, ui.text3 }) t.gameObject.SetActive(false);
        Fill(ui);
    }
}
