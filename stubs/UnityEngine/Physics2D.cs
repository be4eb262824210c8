// Plain stand-in for Unity: 2D colliders, rigidbodies (moved by velocity, force and gravity; no collision solving but
// a dynamic body's MovePosition, which stops at other bodies' solid colliders), triggers and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag;
        /// <summary>
        /// Setting this false only stops Step here, so the body's colliders still fire triggers and
        /// answer raycasts, while in Unity they leave the simulation and all queries.
        /// </summary>
        public bool simulated = true;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public RigidbodyConstraints2D constraints;
        internal Vector2 force;
        internal Vector2? moveTarget;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public void AddForce(Vector2 f) => force += f;
        public void MovePosition(Vector2 p) => moveTarget = p;

        internal void Step(float dt)
        {
            if (!simulated || bodyType == RigidbodyType2D.Static || !gameObject.activeInHierarchy) return;
            Vector3 p = transform.position;
            if (moveTarget.HasValue)
            {
                Vector2 t = moveTarget.Value;
                moveTarget = null;
                Vector3 to = new Vector3(t.x, t.y, p.z);
                transform.position = bodyType == RigidbodyType2D.Dynamic ? Physics2D.Sweep(this, p, to) : to;
                force = Vector2.zero;
                return;
            }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (force / mass + Physics2D.gravity * gravityScale) * dt;
                if (drag > 0) velocity *= 1f / (1f + drag * dt);
            }
            force = Vector2.zero;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && angularVelocity != 0)
                transform.Rotate(0, 0, angularVelocity * dt);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal bool Live => !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy && gameObject.InScene;
        /// <summary>The area as a world polygon; circles answer through center and radius instead.</summary>
        internal abstract Vector2[] WorldPolygon();
        internal virtual bool IsCircle(out Vector2 center, out float radius) { center = Vector2.zero; radius = 0; return false; }
        public bool OverlapPoint(Vector2 p)
        {
            if (IsCircle(out Vector2 c, out float r)) return (p - c).sqrMagnitude <= r * r;
            return Geometry.PointInPolygon(p, WorldPolygon());
        }
        public Bounds bounds
        {
            get
            {
                if (IsCircle(out Vector2 c, out float r)) return new Bounds(c, new Vector3(2 * r, 2 * r, 0));
                Vector2[] poly = WorldPolygon();
                float minX = poly.Min(v => v.x), maxX = poly.Max(v => v.x), minY = poly.Min(v => v.y), maxY = poly.Max(v => v.y);
                return new Bounds(new Vector3((minX + maxX) / 2, (minY + maxY) / 2, transform.position.z), new Vector3(maxX - minX, maxY - minY, 0));
            }
        }
        internal Vector2 World(Vector2 local) => transform.TransformPoint(local + offset);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2[] WorldPolygon()
        {
            Vector2 h = size / 2;
            return new[] { World(new Vector2(-h.x, -h.y)), World(new Vector2(h.x, -h.y)), World(new Vector2(h.x, h.y)), World(new Vector2(-h.x, h.y)) };
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2[] WorldPolygon()
        {
            IsCircle(out Vector2 c, out float r);
            Vector2[] pts = new Vector2[16];
            for (int i = 0; i < 16; i++) pts[i] = c + new Vector2(Mathf.Cos(i * Mathf.PI / 8), Mathf.Sin(i * Mathf.PI / 8)) * r;
            return pts;
        }
        internal override bool IsCircle(out Vector2 center, out float r)
        {
            center = World(Vector2.zero);
            Vector3 s = transform.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return true;
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Vector2[] WorldPolygon() => points.Select(World).ToArray();
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static void Reset() { touching.Clear(); gravity = new Vector2(0, -9.81f); }

        internal static IEnumerable<Collider2D> AllColliders() =>
            PlayerLoop.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.Live).ToArray();

        internal static void Step(float dt)
        {
            foreach (GameObject g in PlayerLoop.SceneObjects())
                foreach (Rigidbody2D rb in g.components.OfType<Rigidbody2D>().ToArray())
                    if (!rb.destroyed) rb.Step(dt);
            Triggers();
        }

        static Vector2[] Shape(Collider2D c) => c.IsCircle(out _, out _) ? null : c.WorldPolygon();

        /// <summary>How far a dynamic body's MovePosition gets on the way from 'from' to 'to': it stops where one
        /// of its solid colliders would start to overlap a solid collider of another body. Pairs that
        /// overlap at the start do not stop it.</summary>
        internal static Vector3 Sweep(Rigidbody2D body, Vector3 from, Vector3 to)
        {
            Collider2D[] solid = AllColliders().Where(c => !c.isTrigger).ToArray();
            Collider2D[] own = solid.Where(c => c.attachedRigidbody == body).ToArray();
            Collider2D[] others = solid.Where(c => c.attachedRigidbody != body).ToArray();
            Vector2[][] otherShapes = others.Select(Shape).ToArray();
            // The pairs of (own, other) collider indexes that overlap with the body at a point.
            HashSet<(int, int)> Overlapping(Vector3 at)
            {
                body.transform.position = at;
                HashSet<(int, int)> pairs = new HashSet<(int, int)>();
                for (int i = 0; i < own.Length; i++)
                {
                    Vector2[] shape = Shape(own[i]);
                    for (int j = 0; j < others.Length; j++)
                        if (Overlap(own[i], shape, others[j], otherShapes[j])) pairs.Add((i, j));
                }
                return pairs;
            }
            HashSet<(int, int)> atStart = Overlapping(from);
            bool Blocked(Vector3 at) => !Overlapping(at).IsSubsetOf(atStart);
            // Steps of at most 0.05 so a thin collider is not jumped over, then halving to the contact.
            int n = Math.Max(1, (int)Math.Ceiling((to - from).magnitude / 0.05f));
            for (int i = 1; i <= n; i++)
            {
                if (!Blocked(Vector3.Lerp(from, to, (float)i / n))) continue;
                float free = (i - 1f) / n, hit = (float)i / n;
                for (int k = 0; k < 12; k++)
                {
                    float mid = (free + hit) / 2;
                    if (Blocked(Vector3.Lerp(from, to, mid))) hit = mid; else free = mid;
                }
                return Vector3.Lerp(from, to, free);
            }
            return to;
        }

        /// <summary>pa and pb are the world polygons of a and b (null for a circle).</summary>
        static bool Overlap(Collider2D a, Vector2[] pa, Collider2D b, Vector2[] pb)
        {
            bool ac = a.IsCircle(out Vector2 ca, out float ra), bc = b.IsCircle(out Vector2 cb, out float rb);
            if (ac && bc) return (ca - cb).sqrMagnitude <= (ra + rb) * (ra + rb);
            if (ac) return Geometry.CirclePolygon(ca, ra, pb);
            if (bc) return Geometry.CirclePolygon(cb, rb, pa);
            return Geometry.PolygonsOverlap(pa, pb);
        }

        static void Triggers()
        {
            Collider2D[] all = AllColliders().ToArray();
            // Each collider's body and shape, worked out once per step rather than once per pair.
            Rigidbody2D[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            Vector2[][] polygons = all.Select(Shape).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null) continue;
                    if (ra != null && ra == rb) continue;
                    if (Overlap(a, polygons[i], b, polygons[j])) now.Add((a, b));
                }
            foreach ((Collider2D a, Collider2D b) in now.ToArray())
                if (!touching.Contains((a, b)))
                {
                    touching.Add((a, b));
                    Send(a, "OnTriggerEnter2D", b);
                    Send(b, "OnTriggerEnter2D", a);
                }
            foreach ((Collider2D a, Collider2D b) in touching.ToArray())
                if (!now.Contains((a, b)))
                {
                    touching.Remove((a, b));
                    if (a.destroyed || b.destroyed) continue;
                    Send(a, "OnTriggerExit2D", b);
                    Send(b, "OnTriggerExit2D", a);
                }
        }

        static void Send(Collider2D self, string message, Collider2D other)
        {
            if (self.destroyed || other.destroyed) return;
            GameObject go = self.gameObject;
            go.SendMessage(message, other);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go && !rb.destroyed) rb.gameObject.SendMessage(message, other);
        }

        /// <summary>Every layer but Ignore Raycast (layer 2): the mask a raycast uses when none is given.</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        /// <summary>The first enabled collider along the ray; a zero direction tests the origin point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = default;
            float bestT = float.PositiveInfinity;
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in AllColliders())
            {
                if (layerMask != -1 && (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t;
                if (c.OverlapPoint(origin)) t = 0;
                else if (dir == Vector2.zero) continue;
                else if (c.IsCircle(out Vector2 cc, out float r)) t = Geometry.RayCircle(origin, dir, cc, r);
                else t = Geometry.RayPolygon(origin, dir, c.WorldPolygon());
                if (t > distance || t >= bestT) continue;
                if (t == bestT && best.collider != null && c.transform.position.z >= best.collider.transform.position.z) continue;
                bestT = t;
                best = new RaycastHit2D { collider = c, point = origin + dir * t, distance = t };
            }
            return best;
        }

        /// <summary>
        /// No layer mask is applied here, so a collider on any layer counts, including Ignore
        /// Raycast, which Unity's overload leaves out through DefaultRaycastLayers.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 p) => AllColliders().FirstOrDefault(c => c.OverlapPoint(p));
    }

    internal static class Geometry
    {
        internal static bool PointInPolygon(Vector2 p, Vector2[] poly)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                if ((poly[i].y > p.y) != (poly[j].y > p.y) &&
                    p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                    inside = !inside;
            }
            return inside;
        }

        static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float t = ab.sqrMagnitude == 0 ? 0 : Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
            return (a + ab * t - p).magnitude;
        }

        internal static bool CirclePolygon(Vector2 c, float r, Vector2[] poly)
        {
            if (PointInPolygon(c, poly)) return true;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if (SegmentDistance(c, poly[j], poly[i]) <= r) return true;
            return false;
        }

        static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float Cross(Vector2 u, Vector2 v) => u.x * v.y - u.y * v.x;
            float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a), d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
            return ((d1 > 0) != (d2 > 0)) && ((d3 > 0) != (d4 > 0));
        }

        internal static bool PolygonsOverlap(Vector2[] a, Vector2[] b)
        {
            if (a.Any(p => PointInPolygon(p, b)) || b.Any(p => PointInPolygon(p, a))) return true;
            for (int i = 0, j = a.Length - 1; i < a.Length; j = i++)
                for (int k = 0, l = b.Length - 1; k < b.Length; l = k++)
                    if (SegmentsCross(a[j], a[i], b[l], b[k])) return true;
            return false;
        }

        internal static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            Vector2 m = o - c;
            float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - r * r;
            float disc = b * b - cc;
            if (disc < 0) return float.PositiveInfinity;
            float t = -b - Mathf.Sqrt(disc);
            return t >= 0 ? t : float.PositiveInfinity;
        }

        internal static float RayPolygon(Vector2 o, Vector2 d, Vector2[] poly)
        {
            float best = float.PositiveInfinity;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                Vector2 a = poly[j], e = poly[i] - poly[j];
                float den = d.x * e.y - d.y * e.x;
                if (Math.Abs(den) < 1e-9f) continue;
                Vector2 ao = a - o;
                float t = (ao.x * e.y - ao.y * e.x) / den;
                float s = (ao.x * d.y - ao.y * d.x) / den;
                if (t >= 0 && s >= 0 && s <= 1 && t < best) best = t;
            }
            return best;
        }
    }
}
