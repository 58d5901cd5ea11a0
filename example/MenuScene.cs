// The Menu scene, built in code as the editor would have laid it out: the GameController with the car
// prefabs, the garage, map, settings, instructions, intro/outro and quit window, and a button for each
// handler that the player calls.
using UnityEngine;
using static SceneKit;

static class MenuScene
{
    /// <summary>
    /// The index order is shared across this file. The prefab fields, the garage cars and the map
    /// cars all use it; index 3 gets the middle wheel on the prefab and in the garage, and the
    /// gloss on the map.
    /// </summary>
    static readonly string[] carNames = { "miniCoopper", "dodge", "porsche", "mercedes" };

    /// <summary>
    /// Builds the menu. The GameController and car prefabs come first, then the menu UI. The garage
    /// and the map each hold a reference back to the MenuUIController that holds them.
    /// </summary>
    public static void Build()
    {
        // First, so that its Awake removes a re-loaded copy before anything looks the controller up.
        var gcGO = new GameObject("GameController") { tag = "GameController" };
        var gc = gcGO.AddComponent<GameController>();
        gcGO.AddComponent<UnityStandardAssets.Utility.FPSCounter>();
        gc.miniCoopperPrefab = Prefabs.Car(carNames[0], false);
        gc.dodgePrefab = Prefabs.Car(carNames[1], false);
        gc.porschePrefab = Prefabs.Car(carNames[2], false);
        // Only the last car's prefab is built with a middle wheel.
        gc.mercedesPrefab = Prefabs.Car(carNames[3], true);
        // A separate object holds the DeviceGraphicsController, wired to the same GameController.
        new GameObject("DeviceGraphicsController").AddComponent<DeviceGraphicsController>().gameController = gc;

        var menu = new GameObject("Menu");
        var ui = menu.AddComponent<MenuUIController>();
        ui.menuMusicController = Fill(Child(menu, "menuMusicController").AddComponent<MenuMusicController>());
        ui.bgGO = Sprite(menu, "bgGO", "garage_bg").gameObject;
        ui.sheetGO = Sprite(menu, "sheetGO", "sheet").gameObject;

        // Garage
        var garageGO = Child(menu, "garage");
        var garage = garageGO.AddComponent<GarageController>();
        ui.garageController = garage;
        garage.menuUIController = ui;
        garage.canBuyUpgradeColor = Color.white;
        garage.cantBuyUpgradeColor = Color.red;
        garage.disabledBuyBtnColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        // The money text goes at the top right (6, 4.5), and the stage text is centred on the same
        // line.
        ui.playerMoneyText = Text(garageGO, "playerMoneyText", "", 6, 4.5f);
        ui.playerMoneyText.color = new Color32(221, 188, 138, 255);
        // moneyText and moneyTextGO refer to the same text as playerMoneyText, so all three fields
        // reach one object.
        ui.moneyText = ui.playerMoneyText;
        ui.moneyTextGO = ui.playerMoneyText.gameObject;
        ui.stageText = Text(garageGO, "stageText", "", 0, 4.5f);
        // The play and map buttons are mirrored at x 3 and -3 on y 2.72. The play button's
        // tutorial arrows sit one unit to each side of it.
        ui.playBtn = Child(garageGO, "playBtn", 3, 2.72f);
        Button(ui.playBtn, menu, "LoadGame");
        ui.playBtnText = Text(ui.playBtn, "playBtnText");
        ui.mapBtn = Child(garageGO, "mapBtn", -3, 2.72f);
        Button(ui.mapBtn, menu, "ShowMap");
        ui.mapBtnText = Text(ui.mapBtn, "mapBtnText");
        Button(garageGO, menu, "ShowSettings");
        Button(garageGO, menu, "ShowQuitWindow");
        ui.playBtnTutorialLeftArrow = Sprite(ui.playBtn, "playBtnTutorialLeftArrow", "arrow", -1, 0, false).gameObject;
        ui.playBtnTutorialRightArrow = Sprite(ui.playBtn, "playBtnTutorialRightArrow", "arrow", 1, 0, false).gameObject;

        // Eight upgrade windows lie along y -3.5 at x -7 + 2i, that is -7, -5 … 7.
        // GameProperties.updateNames and maxUpdatesCount therefore need at least eight entries.
        garage.updateWindows = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            // Each window is itself a button, named window1 to window8, that sends
            // UpdateWindowPressed to the garage object.
            var window = Button(garageGO, garageGO, "UpdateWindowPressed", name: "window" + (i + 1)).gameObject;
            window.transform.localPosition = new Vector3(-7 + 2 * i, -3.5f, 0);
            Sprite(window, "background", Utils.updateBackgroundOff);
            Text(window, "name", GameProperties.updateNames[i]);
            // There is one bar per possible upgrade, 0.2 apart starting at x -0.8. With five
            // upgrades the bars sit at -0.8, -0.6, -0.4, -0.2 and 0.
            for (int j = 0; j < GameProperties.maxUpdatesCount[i]; j++)
                Sprite(Child(window, "updateBar", -0.8f + 0.2f * j, -0.6f), "bar");
            Text(window, "price", "", 0, -0.9f);
            garage.updateWindows[i] = window;
        }
        // Index 4 is window5, the window these fuel tutorial arrows flank.
        ui.fuelTutorialLeftArrow = Sprite(garage.updateWindows[4], "fuelTutorialLeftArrow", "arrow", -1, 0, false).gameObject;
        ui.fuelTutorialRightArrow = Sprite(garage.updateWindows[4], "fuelTutorialRightArrow", "arrow", 1, 0, false).gameObject;

        garage.carsGO = Child(garageGO, "cars", 0, -0.5f);
        garage.carsGO.AddComponent<tk2dCameraAnchor>();
        // The garage cars follow carNames order. Each body holds the five part sprites named after
        // their sprite, and only index 3 gets a middle wheel, matching its prefab.
        for (int c = 0; c < 4; c++)
        {
            var car = Child(garage.carsGO, carNames[c]);
            var body = Sprite(car, "body", carNames[c]).gameObject;
            foreach (var part in new[] { "update1", "update2", "update3", "turbo", "weapon" }) Sprite(body, part, part, 0, 0, false);
            Sprite(car, "frontWheel", Utils.tier1, 1.2f, -0.5f);
            Sprite(car, "backWheel", Utils.tier1, -1.2f, -0.5f);
            if (c == 3) Sprite(car, "middleWheel", Utils.tier1, 0, -0.5f);
        }

        // The upgrade info window is a single object that MenuUIController and GarageController
        // reach under two field names.
        var updateWindow = Child(garageGO, "updateInfoWindow", 0, 7.75f, false);
        ui.updateInfoWindow = garage.infoWindow = updateWindow;
        ui.updateWindowHeaderText = Text(updateWindow, "updateWindowHeaderText", "", 0, 1);
        ui.updateWindowInfoText = Text(updateWindow, "updateWindowInfoText", "", 0, 0.5f);
        garage.infoWindowPrice = Text(updateWindow, "infoWindowPrice", "", 0, 0);
        // The buy button also gets a sliced sprite and a tween item. The garage keeps both, next
        // to the buy colours set above.
        var buy = Button(updateWindow, garageGO, "BuyUpdate").gameObject;
        garage.buyButtonSprite = buy.AddComponent<tk2dSlicedSprite>();
        garage.buyButtonTween = buy.AddComponent<tk2dUITweenItem>();
        garage.buyButtonText = Text(buy, "buyButtonText", "BUY");
        ui.buyBtnTutorialLeftArrow = Sprite(buy, "buyBtnTutorialLeftArrow", "arrow", -1, 0, false).gameObject;
        ui.buyBtnTutorialRightArrow = Sprite(buy, "buyBtnTutorialRightArrow", "arrow", 1, 0, false).gameObject;
        Button(updateWindow, garageGO, "CloseUpdateWindow");

        // Quit window
        ui.quitWindow = Child(menu, "quitWindow", 0, 7.75f, false);
        // The quit window sits at y 7.75, like the update info window. Its fader starts fully
        // transparent.
        ui.quitWindowFader = Child(menu, "quitWindowFader", 0, 0, false).AddComponent<tk2dTiledSprite>();
        ui.quitWindowFader.color = new Color(0, 0, 0, 0);
        ui.quitWindowHeaderText = Text(ui.quitWindow, "quitWindowHeaderText");
        ui.quitText = Text(ui.quitWindow, "quitText");
        ui.quitBtnText = Text(Button(ui.quitWindow, menu, "Quit").gameObject, "quitBtnText");
        Button(ui.quitWindow, menu, "HideQuitWindow");

        // Settings
        ui.UiBlockerGarageSettings = Child(menu, "UiBlockerGarageSettings", 0, 0, false);
        // The settings window sits at y -4.2 over a transparent background. Its language arrows,
        // sound toggles and instruction button all send to the menu object.
        ui.settingsScreen = Child(menu, "settingsScreen", 0, 0, false);
        ui.settingsBackgroundSprite = Child(ui.settingsScreen, "settingsBackground").AddComponent<tk2dTiledSprite>();
        ui.settingsBackgroundSprite.color = new Color(0, 0, 0, 0);
        ui.settingsWindow = Child(ui.settingsScreen, "settingsWindow", 0, -4.2f);
        var settings = ui.settingsWindow;
        ui.settingsWindowHeaderText = Text(settings, "settingsWindowHeaderText");
        ui.languageText = Text(settings, "languageText");
        ui.lang1 = Sprite(settings, "lang1").gameObject;
        ui.lang2 = Sprite(settings, "lang2").gameObject;
        Button(settings, menu, "MoveLanguageLeft");
        Button(settings, menu, "MoveLanguageRight");
        ui.musicBtnBg = Sprite(Button(settings, menu, "TurnOnOffMusic").gameObject, "musicBtnBg");
        ui.disabledMusicGO = Sprite(ui.musicBtnBg.gameObject, "disabledMusicGO", "disabled").gameObject;
        ui.soundBtnBg = Sprite(Button(settings, menu, "TurnOnOffSounds").gameObject, "soundBtnBg");
        ui.disabledSoundGO = Sprite(ui.soundBtnBg.gameObject, "disabledSoundGO", "disabled").gameObject;
        ui.instructionBtnText = Text(Button(settings, menu, "ShowInstructions").gameObject, "instructionBtnText");
        Button(settings, menu, "HideSettings");

        // Instructions
        ui.UiBlockerSettingsInstructions = Child(menu, "UiBlockerSettingsInstructions", 0, 0, false);
        // The instruction text lives inside a scrollable area, which is added here directly.
        ui.instructionScreen = Child(menu, "instructionScreen", 0, 0, false);
        ui.instructionBackgroundSprite = Child(ui.instructionScreen, "instructionBackground").AddComponent<tk2dTiledSprite>();
        ui.instructionBackgroundSprite.color = new Color(0, 0, 0, 0);
        ui.instructionWindow = Child(ui.instructionScreen, "instructionWindow", 0, -3.4f);
        ui.instructionWindowHeaderText = Text(ui.instructionWindow, "instructionWindowHeaderText");
        ui.instructionTextScrollArea = Child(ui.instructionWindow, "scrollArea").AddComponent<tk2dUIScrollableArea>();
        ui.instructionsText = Text(ui.instructionTextScrollArea.gameObject, "instructionsText");
        Button(ui.instructionWindow, menu, "HideInstructions");

        // Intro and outro
        ui.introGO = Child(menu, "introGO", 0, 0, false);
        // The intro and the outro each have a text with a TypeWriterEffect on the same object and
        // a separate skip-button object. The outro has two exits, one to the map and one to the
        // menu.
        ui.introText = Text(ui.introGO, "introText");
        ui.introTypeWriter = ui.introText.gameObject.AddComponent<TypeWriterEffect>();
        Button(ui.introGO, menu, "FadeFromIntroToMap");
        ui.introSkipBtnGO = Child(menu, "introSkipBtnGO", 0, 0, false);
        Button(ui.introSkipBtnGO, menu, "SkipIntro");
        ui.outroGO = Child(menu, "outroGO", 0, 0, false);
        ui.outroText = Text(ui.outroGO, "outroText");
        ui.outroTypeWriter = ui.outroText.gameObject.AddComponent<TypeWriterEffect>();
        Button(ui.outroGO, menu, "FadeOutFromOutroToMap");
        Button(ui.outroGO, menu, "FadeFromOutroToMenu");
        ui.outroSkipBtnGO = Child(menu, "outroSkipBtnGO", 0, 0, false);
        Button(ui.outroSkipBtnGO, menu, "SkipOutro");

        // The map needs the garage, because every map checkpoint is given a reference to it.
        BuildMap(menu, ui, garage);

        // The fade sprite starts opaque black.
        ui.fadeSprite = Sprite(menu, "fadeSprite", "fader");
        ui.fadeSprite.color = Color.black;
        ui.toGameButton = Child(menu, "toGameButton", 0, 0, false).AddComponent<tk2dUIItem>();
    }

    /// <summary>
    /// Builds the map and links it both ways with the UI. ui.map and map.map are the same object,
    /// and map.uiController points back at the UI.
    /// </summary>
    static void BuildMap(GameObject menu, MenuUIController ui, GarageController garage)
    {
        var mapGO = Child(menu, "map", 0, 0, false);
        var map = mapGO.AddComponent<MapController>();
        ui.map = map.map = mapGO;
        ui.mapController = map;
        map.uiController = ui;
        map.redCircleColor = Color.red;
        map.whiteCircleColor = Color.white;
        // The locked colours are the red and white circle colours at alpha 0.3. Every checkpoint
        // and every level middle starts in its locked colour.
        map.lockedRedCircleColor = new Color(1, 0, 0, 0.3f);
        map.lockedWhiteCircleColor = new Color(1, 1, 1, 0.3f);
        map.lineRenderersParent = Child(mapGO, "lines");

        // The dotted line is a prefab: a LineRenderer 0.1 wide, which the LineRenderRepeat on the
        // same object also references.
        var line = new GameObject("dottedLine").AsPrefab();
        line.AddComponent<LineRenderRepeat>().line = line.AddComponent<LineRenderer>();
        line.GetComponent<LineRenderer>().widthMultiplier = 0.1f;
        map.lineRenderer = line;

        map.checkpoints = new tk2dSprite[12];
        map.mainCheckpointsMidles = new tk2dSprite[4];
        // Twelve checkpoints cover three sections for each of four levels, at x -6 + i with y
        // cycling 0, 0.5, 1. For example, i = 7 gives level 3, section 2 and car index 2 at (1,
        // 0.5), matching the lvl_3_2 scene that Program registers.
        for (int i = 0; i < 12; i++)
        {
            var point = Sprite(mapGO, "checkpoint" + (i + 1), "circle_red", -6 + i, (i % 3) * 0.5f);
            point.color = map.lockedRedCircleColor;
            var buttons = point.gameObject.AddComponent<MapButtons>();
            buttons.garageController = garage;
            buttons.levelIndex = i / 3 + 1;
            buttons.sectionIndex = i % 3 + 1;
            buttons.carIndex = i / 3;
            var item = point.gameObject.AddComponent<tk2dUIItem>();
            // A click is sent to the checkpoint's own object, where MapButtons receives
            // SetCarAndLevel.
            item.sendMessageTarget = point.gameObject;
            item.SendMessageOnClickMethodName = "SetCarAndLevel";
            map.checkpoints[i] = point;
        }
        // The level middles at x -5 + 3i and y 0.5 line up with each level's second checkpoint.
        // For example, i = 2 gives x 1, the position of checkpoint8.
        for (int i = 0; i < 4; i++)
        {
            map.mainCheckpointsMidles[i] = Sprite(mapGO, "levelMiddle" + (i + 1), "circle_white", -5 + 3 * i, 0.5f);
            map.mainCheckpointsMidles[i].color = map.lockedWhiteCircleColor;
        }
        map.marker = Sprite(mapGO, "marker", "marker").gameObject;
        ui.currentCheckpoint = Sprite(mapGO, "currentCheckpoint", "current").gameObject;

        // The map cars stand at x -6, -2, 2 and 6 in carNames order. Every car except the first
        // gets a lock and a sheet.
        map.minicooper = MapCar(mapGO, carNames[0], -6, false);
        map.dodge = MapCar(mapGO, carNames[1], -2, false);
        map.porsche = MapCar(mapGO, carNames[2], 2, false);
        map.mercedes = MapCar(mapGO, carNames[3], 6, true);
        map.dodgeLock = Sprite(map.dodge, "dodgeLock", "lock");
        map.dodgeSheet = Sprite(map.dodge, "dodgeSheet", "sheet");
        map.porscheLock = Sprite(map.porsche, "porscheLock", "lock");
        map.porscheSheet = Sprite(map.porsche, "porscheSheet", "sheet");
        map.mercedesLock = Sprite(map.mercedes, "mercedesLock", "lock");
        map.mercedesSheet = Sprite(map.mercedes, "mercedesSheet", "sheet");

        map.leftTutorialArrow = Sprite(mapGO, "leftTutorialArrow", "arrow", -1, -3, false).gameObject;
        map.rightTutrialArrow = Sprite(mapGO, "rightTutrialArrow", "arrow", 1, -3, false).gameObject;
        map.endInfoGO = Child(mapGO, "endInfoGO", 0, 0, false);
        ui.endInfoText = Text(map.endInfoGO, "endInfoText");
        // HideEndInfo is sent to the map object, while HideMap targets the menu.
        Button(map.endInfoGO, mapGO, "HideEndInfo");
        ui.garageBtnText = Text(Button(mapGO, menu, "HideMap").gameObject, "garageBtnText");
    }

    /// <summary>A car on the map: 0 its upgrades, 1 the body, 2 the wheels, and on the mercedes 3 the gloss.</summary>
    static GameObject MapCar(GameObject map, string name, float x, bool gloss)
    {
        // Map cars stand at y -2. Their five part sprites go under an "updates" child and are
        // named after their sprites.
        var car = Child(map, name, x, -2);
        var updates = Child(car, "updates");
        foreach (var part in new[] { "update1", "update2", "update3", "turbo", "weapon" }) Sprite(updates, part, part, 0, 0, false);
        Sprite(car, "body", name);
        Sprite(car, "wheels", Utils.tier1);
        if (gloss) Sprite(car, "gloss", Utils.tier1);
        return car;
    }
}
