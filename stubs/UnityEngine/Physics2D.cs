// Plain stand-in of the Unity engine's 2D physics: bodies integrate their velocities with no gravity and
// no contact response; colliders report the start of an overlap as a trigger or collision message.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        /// <summary>Stand-in only: the host fills the project's layer table.</summary>
        public static void Define(int layer, string name) { names[layer] = name; }
        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
        public override string ToString() { return value.ToString(); }
    }

    public class Rigidbody2D : Component
    {
        Vector2 _velocity;
        Vector2 force;
        float torque;
        bool sleeping;
        public float mass = 1f;
        public float inertia = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float angularVelocity;
        public Vector2 centerOfMass;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;

        public Vector2 velocity { get { return _velocity; } set { _velocity = value; sleeping = false; } }

        public void AddForce(Vector2 f) { AddForce(f, ForceMode2D.Force); }
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            sleeping = false;
            if (mode == ForceMode2D.Impulse) _velocity += f / mass; else force += f;
        }
        public void AddTorque(float t) { if (bodyType == RigidbodyType2D.Dynamic) { sleeping = false; torque += t; } }
        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }
        public bool IsAwake() { return !sleeping; }

        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Static || sleeping) { force = Vector2.zero; torque = 0; return; }
            _velocity += force / mass * dt;
            angularVelocity += torque / inertia * dt * Mathf.Rad2Deg;
            force = Vector2.zero;
            torque = 0;
            _velocity *= 1f / (1f + drag * dt);
            angularVelocity *= 1f / (1f + angularDrag * dt);
            transform.position += (Vector3)(_velocity * dt);
            if (angularVelocity != 0) transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        static int nextId;
        internal readonly int id = ++nextId;
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal Vector2 center { get { return transform.TransformPoint(offset); } }
        internal abstract bool Overlaps(Vector2 point, float radius);
        internal abstract bool Overlaps(Collider2D other);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override bool Overlaps(Vector2 point, float r) { return (point - center).magnitude <= worldRadius + r; }
        internal override bool Overlaps(Collider2D other) { return other.Overlaps(center, worldRadius); }
    }

    /// <summary>
    /// The box is treated as axis-aligned, built from its center and scale and ignoring rotation,
    /// while Unity's BoxCollider2D turns with its transform.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal Vector2 half { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2f; } }
        internal override bool Overlaps(Vector2 point, float r)
        {
            Vector2 c = center, h = half;
            var nearest = new Vector2(Mathf.Clamp(point.x, c.x - h.x, c.x + h.x), Mathf.Clamp(point.y, c.y - h.y, c.y + h.y));
            return (point - nearest).magnitude <= r;
        }
        internal override bool Overlaps(Collider2D other)
        {
            if (!(other is BoxCollider2D b)) return other.Overlaps(this);
            Vector2 d = center - b.center, s = half + b.half;
            return Math.Abs(d.x) <= s.x && Math.Abs(d.y) <= s.y;
        }
    }

    public struct JointMotor2D { }

    public class WheelJoint2D : Behaviour
    {
        public bool useMotor;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        /// <summary>The other body's rigidbody, as the game's scripts read it.</summary>
        public Rigidbody2D otherRigidbody { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
    }

    public static class Physics2D
    {
        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        static List<Collider2D> Live() { return World.Active<Collider2D>().Where(c => c.enabled).ToList(); }

        /// <summary>
        /// The default mask covers every layer here, while Unity's default leaves out the Ignore
        /// Raycast layer.
        /// </summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = ~0)
        {
            return Live().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(point, radius));
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = ~0)
        {
            return Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(point, radius)).ToArray();
        }

        /// <summary>One fixed step: bodies move, then each pair that begins to overlap is reported.</summary>
        internal static void Simulate(float dt)
        {
            foreach (var rb in World.Active<Rigidbody2D>().ToList()) rb.Step(dt);
            var colliders = Live();
            var now = new HashSet<(int, int)>();
            var events = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (ignored[a.gameObject.layer, b.gameObject.layer]) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if ((ra == null && rbb == null) || ra == rbb) continue;
                    if (!a.Overlaps(b)) continue;
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    now.Add(key);
                    if (!touching.Contains(key)) events.Add((a, b));
                }
            touching = now;
            // Only the start of an overlap is reported. Unity also sends Stay and Exit messages
            // for triggers and collisions, and this stub never sends them.
            foreach (var (a, b) in events)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    World.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                    World.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    World.SendToObject(a.gameObject, "OnCollisionEnter2D", Contact(a, b));
                    World.SendToObject(b.gameObject, "OnCollisionEnter2D", Contact(b, a));
                }
            }
        }

        static Collision2D Contact(Collider2D self, Collider2D other)
        {
            Rigidbody2D mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
            Vector2 v1 = mine == null ? Vector2.zero : mine.velocity, v2 = theirs == null ? Vector2.zero : theirs.velocity;
            return new Collision2D { gameObject = other.gameObject, otherRigidbody = theirs, relativeVelocity = v2 - v1 };
        }
    }
}
