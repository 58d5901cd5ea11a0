// The prefabs the scenes hand to the scripts: the four cars, crates with fragments, and the pooled planks.
using UnityEngine;
using static SceneKit;

static class Prefabs
{
    static int Layer(string name) { return LayerMask.NameToLayer(name); }

    /// <summary>A car: body and wheels on CarAndCarParts, thruster behind, gun ahead.</summary>
    public static GameObject Car(string name, bool midWheel)
    {
        // The 3 by 0.8 box is raised by 0.9 to line up with the 3 by 1 body sprite drawn at y 0.9.
        var car = new GameObject(name) { tag = "Car", layer = Layer("CarAndCarParts") };
        var rb = car.AddComponent<Rigidbody2D>();
        rb.drag = 0.3f;
        car.AddComponent<BoxCollider2D>().size = new Vector2(3f, 0.8f);
        car.GetComponent<BoxCollider2D>().offset = new Vector2(0, 0.9f);
        Sprite(car, "body", name, 0, 0.9f).size = new Vector2(3f, 1f);
        var control = car.AddComponent<CarControll>();
        control._rigidbody2D = rb;
        // The wheels go at x -1.1 and 1.1, plus 0 when midWheel is set. The back and front wheels
        // get a WheelJoint2D below; the middle wheel gets none here.
        control.backWheel = Wheel(car, "backWheel", -1.1f);
        control.frontWheel = Wheel(car, "frontWheel", 1.1f);
        if (midWheel) control.midWheel = Wheel(car, "midWheel", 0);
        // The thruster is at the body's back end, x -1.5 for a body 3 wide, and its circle sits
        // 0.1 further back.
        control.thruster = Child(car, "thruster", -1.5f, 0);
        control.thrusterCircle = Child(car, "thrusterCircle", -1.6f, 0);
        control.thrusterCircleSize = 0.3f;
        control.torqueOnTopCircle = Child(car, "torqueOnTopCircle", 0, 1.4f);
        control.torqueOnTopCircleSize = 0.3f;
        control.centerOfMass = Child(car, "centerOfMass", 0, 0.3f).transform;
        control.backWheelJoint2D = control.backWheel.AddComponent<WheelJoint2D>();
        control.frontWheelJoint2D = control.frontWheel.AddComponent<WheelJoint2D>();
        Fill(control, null, "dustParticlesBack", "dustParticleFront", "thrusterPS", "motorAudioSource", "turboAudioSource");

        // The gun sits 8 ahead and 1 up, so its 6 by 3 box reaches from x 5 to 11 relative to the
        // car. No line here adds a BoxCollider2D, so GetComponent relies on adding Gun to bring
        // one.
        var gunGO = Child(car, "gun", 8, 1);
        var gun = gunGO.AddComponent<Gun>();
        gunGO.GetComponent<BoxCollider2D>().size = new Vector2(6, 3);
        var flash = new GameObject("muzzleFlash").AsPrefab();
        flash.AddComponent<tk2dSprite>().SetSprite("muzzle_flash");
        gun.muzzleFlashPrefab = flash.transform;
        Fill(gun);
        // AsPrefab comes only after every part has been attached.
        return car.AsPrefab();
    }

    static GameObject Wheel(GameObject car, string name, float x)
    {
        var wheel = Sprite(car, name, Utils.tier1, x, 0.35f);
        wheel.size = new Vector2(0.8f, 0.8f);
        wheel.gameObject.AddComponent<CircleCollider2D>();
        return wheel.gameObject;
    }

    /// <summary>A crate on Dest_Obj with three fragments that fly when it breaks.</summary>
    public static GameObject Crate(string name, float x = 0, GameObject parent = null)
    {
        // Crates are made at y 0.5 and returned as plain objects; BuildPools calls AsPrefab on the
        // ones it uses.
        var crate = Child(parent, name, x, 0.5f);
        crate.layer = Layer("Dest_Obj");
        var d = crate.AddComponent<DestructableBase>();
        d._rigidbody2D = crate.AddComponent<Rigidbody2D>();
        d._boxCollider2D = crate.AddComponent<BoxCollider2D>();
        d._meshRenderer = crate.AddComponent<MeshRenderer>();
        d.destructionImpulse = 5f;
        d.fragments = new GameObject[3];
        d.fragmentRigidBodies = new Rigidbody2D[3];
        // The three fragments sit at x -0.3, 0 and 0.3, each 0.3 square. fragments[i] and
        // fragmentRigidBodies[i] stay paired by index, and each fragment points back at its crate.
        for (int i = 0; i < 3; i++)
        {
            var fragment = Child(crate, "fragment" + (i + 1), -0.3f + 0.3f * i, 0, false);
            fragment.layer = Layer("Fragments_AC_Zombies");
            fragment.AddComponent<MeshRenderer>().size = new Vector2(0.3f, 0.3f);
            fragment.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
            var piece = fragment.AddComponent<Indestructible>();
            piece.destructableBase = d;
            piece._rigidbody2D = d.fragmentRigidBodies[i] = fragment.AddComponent<Rigidbody2D>();
            d.fragments[i] = fragment;
        }
        Fill(d);
        return crate;
    }

    /// <summary>A pooled plank that turns itself off: after a time, or when its particles have died.</summary>
    public static GameObject Plank(string name, bool particles)
    {
        // With particles, the plank's dust runs for 1.5 seconds and ParticleSystemDisable handles
        // its shutdown. Without particles, TimedDisable turns it off after 3 seconds.
        var plank = new GameObject(name) { layer = Layer("Dest_Obj") };
        plank.AddComponent<MeshRenderer>().size = new Vector2(2f, 0.2f);
        if (particles)
        {
            var ps = Child(plank, "dust").AddComponent<ParticleSystem>();
            ps.playOnAwake = true;
            ps.duration = 1.5f;
            plank.AddComponent<ParticleSystemDisable>();
        }
        else plank.AddComponent<TimedDisable>().DisableTime = 3f;
        return plank.AsPrefab();
    }
}
