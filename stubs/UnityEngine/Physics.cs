// Stand-in for the Unity engine: 2D colliders, rigidbodies, the layer table, OverlapArea and contact messages.
// No real solver: bodies fall, move by their velocity and land on top of static (or kinematic) solid colliders,
// or bounce off them with a bouncy material.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;
        internal virtual Vector2 half => Vector2.zero;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        /// <summary>
        /// Gives an axis-aligned box that ignores rotation, and a circle becomes the square around
        /// it, whereas Unity tests the real, rotated shapes; OverlapArea and Step both rely on
        /// these boxes.
        /// </summary>
        internal void Bounds(out Vector2 min, out Vector2 max)
        {
            var s = transform.lossyScale;
            var c = (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            var h = new Vector2(Math.Abs(half.x * s.x), Math.Abs(half.y * s.y));
            min = c - h; max = c + h;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 half => size / 2;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 half => new Vector2(radius, radius);
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f, gravityScale = 1f;
        public bool isKinematic;
        public void AddForce(Vector2 force) { velocity += force / mass * Engine.step; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "player", "msground", "ground", "itemground" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public static class Physics2D
    {
        internal const float gravity = 9.81f, touch = 1e-4f;
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() =>
            Engine.scene.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        static bool Overlap(Vector2 amin, Vector2 amax, Vector2 bmin, Vector2 bmax) =>
            amin.x <= bmax.x + touch && bmin.x <= amax.x + touch && amin.y <= bmax.y + touch && bmin.y <= amax.y + touch;

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            var min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            var max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.Bounds(out var cmin, out var cmax);
                if (Overlap(min, max, cmin, cmax)) return c;
            }
            return null;
        }

        internal static void Step()
        {
            var colliders = Colliders();
            var statics = colliders.Where(c => !c.isTrigger && (c.attachedRigidbody == null || c.attachedRigidbody.isKinematic)).ToList();
            var bodies = Engine.scene.Where(g => !g.destroyed && g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList();
            foreach (var body in bodies)
            {
                if (body.isKinematic) { body.transform.position += (Vector3)(body.velocity * Engine.step); continue; }
                body.velocity = new Vector2(body.velocity.x, body.velocity.y - gravity * body.gravityScale * Engine.step);
                var own = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body).ToList();
                var before = own.Select(c => { c.Bounds(out var mn, out _); return mn.y; }).ToList();
                body.transform.position += (Vector3)(body.velocity * Engine.step);
                // A rising body passes through every collider, and a falling one meets only the
                // tops of statics, whereas Unity's solver stops bodies on all sides.
                if (body.velocity.y > 0) continue;
                for (int i = 0; i < own.Count; i++)
                {
                    own[i].Bounds(out var mn, out var mx);
                    foreach (var s in statics)
                    {
                        if (s.attachedRigidbody == body) continue;
                        s.Bounds(out var smin, out var smax);
                        bool across = mn.x < smax.x - touch && smin.x < mx.x - touch;
                        if (across && mn.y < smax.y && before[i] >= smax.y - 0.01f && mx.y > smin.y)
                        {
                            body.transform.position += new Vector3(0, smax.y - mn.y, 0);
                            // lands, or with a bouncy material keeps its x speed and leaves with its y speed times the bounciness
                            float bounce = Math.Max(own[i].sharedMaterial?.bounciness ?? 0, s.sharedMaterial?.bounciness ?? 0);
                            body.velocity = bounce > 0 ? new Vector2(body.velocity.x, -body.velocity.y * bounce) : Vector2.zero;
                            mn.y = smax.y;
                        }
                    }
                }
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Here kinematic bodies get OnCollision messages against static colliders and
                    // other kinematic bodies; Unity by default reports such pairs only when one
                    // collider is a trigger.
                    if ((ra == null && rb == null) || ra == rb) continue;
                    a.Bounds(out var amin, out var amax);
                    b.Bounds(out var bmin, out var bmax);
                    if (Overlap(amin, amax, bmin, bmax)) now.Add((a, b));
                }
            foreach (var p in now) Tell(p, contacts.Contains(p) ? "Stay" : "Enter");
            foreach (var p in contacts.Where(p => !now.Contains(p)).ToList()) Tell(p, "Exit");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Tell((Collider2D a, Collider2D b) p, string when)
        {
            if (!p.a || !p.b) return;
            if (p.a.isTrigger || p.b.isTrigger)
            {
                Deliver(p.a.gameObject, "OnTrigger" + when + "2D", p.b);
                Deliver(p.b.gameObject, "OnTrigger" + when + "2D", p.a);
            }
            else
            {
                Deliver(p.a.gameObject, "OnCollision" + when + "2D", new Collision2D { gameObject = p.b.gameObject });
                Deliver(p.b.gameObject, "OnCollision" + when + "2D", new Collision2D { gameObject = p.a.gameObject });
            }
        }

        static void Deliver(GameObject g, string message, object other)
        {
            if (g.destroyed || !g.activeInHierarchy) return;
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, message, other);
        }
    }
}
