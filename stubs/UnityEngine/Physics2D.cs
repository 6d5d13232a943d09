// Unity stand-in (not the engine): 2D physics as far as the game needs: bodies move by velocity and gravity, solid
// colliders push dynamic bodies out (axis-aligned), overlaps send OnTrigger*2D/OnCollision*2D; raycasts/overlaps test the same shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool simulated { get; set; } = true;
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public RigidbodyConstraints2D constraints { get; set; }
        public bool freezeRotation { get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; } set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; } }
        public Vector2 position { get { return transform.position; } set { var p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); } }
        public float rotation { get { return transform.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0, 0, value); } }
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode) { if (bodyType == RigidbodyType2D.Dynamic) velocity += force / Mathf.Max(mass, 1e-4f) * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime); }
        public void AddForceAtPosition(Vector2 force, Vector2 position) { AddForce(force); }
        /// <summary>
        /// The position argument is ignored, so no torque is ever applied. In Unity, a force
        /// applied away from the centre of mass also spins the body.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode) { AddForce(force, mode); }
        internal void Integrate(float dt)
        {
            if (!simulated || bodyType == RigidbodyType2D.Static) return;
            var v = velocity;
            if (bodyType == RigidbodyType2D.Dynamic) { v += Physics2D.gravity * gravityScale * dt; if (drag > 0f) v *= 1f / (1f + drag * dt); }
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
            velocity = v;
            var p = transform.position;
            transform.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);
            if (!freezeRotation && angularVelocity != 0f) rotation += angularVelocity * dt;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        public Bounds bounds { get { var r = WorldRect(); return new Bounds(new Vector3(r.center.x, r.center.y, transform.position.z), new Vector3(r.width, r.height, 0f)); } }
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        internal abstract Rect WorldRect();
        internal virtual bool IsCircle { get { return false; } }
        internal virtual float WorldRadius { get { return 0f; } }
        internal bool Live { get { return enabled && gameObject.activeInHierarchy && !m_Destroyed; } }
        static Rect FromPoints(IEnumerable<Vector2> pts) { float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue; foreach (var p in pts) { x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y); } return x0 > x1 ? new Rect() : Rect.MinMaxRect(x0, y0, x1, y1); }
        /// <summary>
        /// A rotated box becomes the axis-aligned rectangle around its four transformed corners.
        /// Contacts, raycasts and overlaps therefore all test that larger rectangle, while Unity
        /// tests the oriented box.
        /// </summary>
        internal Rect Box(Vector2 size)
        {
            var h = size * 0.5f; var m = transform.localToWorldMatrix; var o = offset;
            return FromPoints(new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }.Select(p => (Vector2)m.MultiplyPoint3x4(p + o)));
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Rect WorldRect() { return Box(size); }
    }
    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override bool IsCircle { get { return true; } }
        internal override float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Rect WorldRect() { var c = Center; var r = WorldRadius; return new Rect(c.x - r, c.y - r, 2 * r, 2 * r); }
    }
    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
        public bool enabled { get { return true; } }
    }

    public struct RaycastHit2D
    {
        public Vector2 centroid { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        static readonly int[] s_Ignore = new int[32];
        static Dictionary<long, bool> s_Contacts = new Dictionary<long, bool>();
        static readonly Dictionary<long, Collider2D[]> s_Pair = new Dictionary<long, Collider2D[]>();

        internal static void Reset() { Array.Clear(s_Ignore, 0, 32); s_Contacts.Clear(); s_Pair.Clear(); gravity = new Vector2(0f, -9.81f); queriesHitTriggers = true; }
        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore) { s_Ignore[layer1] |= 1 << layer2; s_Ignore[layer2] |= 1 << layer1; }
            else { s_Ignore[layer1] &= ~(1 << layer2); s_Ignore[layer2] &= ~(1 << layer1); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (s_Ignore[layer1] & (1 << layer2)) != 0; }
        static long Key(Collider2D a, Collider2D b) { long x = a.GetInstanceID(), y = b.GetInstanceID(); return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x; }

        static List<Collider2D> All() { return Object.FindObjectsOfType<Collider2D>().ToList(); }

        // One fixed step: move bodies, push dynamic bodies out of solid colliders, then send the enter/stay/exit messages.
        struct Shape { internal Rect r; internal bool circle; internal Vector2 c; internal float rad; internal Rigidbody2D body; }
        static Shape ShapeOf(Collider2D c, Rigidbody2D body)
        {
            var s = new Shape { r = c.WorldRect(), circle = c.IsCircle, body = body };
            if (s.circle) { s.c = c.Center; s.rad = c.WorldRadius; }
            return s;
        }

        internal static void Simulate(float dt)
        {
            var bodies = Object.FindObjectsOfType<Rigidbody2D>();
            if (bodies.Length == 0 && s_Contacts.Count == 0) return;
            foreach (var b in bodies) b.Integrate(dt);
            var cols = All();
            var shapes = cols.Select(c => ShapeOf(c, c.attachedRigidbody)).ToArray();
            for (int i = 0; i < cols.Count; i++)
            {
                var b = shapes[i].body;
                // Push-out moves only the dynamic body, by the whole overlap along the shallower
                // axis of the two rectangles, and zeroes its velocity into the surface. A circle
                // is pushed out as its bounding rectangle. There is no mass split, friction or
                // bounce as in Unity's solver, so two overlapping dynamic bodies each push
                // themselves fully apart.
                if ((object)b == null || b.bodyType != RigidbodyType2D.Dynamic || !b.simulated || cols[i].isTrigger) continue;
                for (int j = 0; j < cols.Count; j++)
                {
                    if (j == i || (object)shapes[j].body == b || cols[j].isTrigger || !CanCollide(cols[i], cols[j])) continue;
                    if (!Hit(shapes[i], shapes[j], 0f)) continue;
                    Rect a = shapes[i].r, r = shapes[j].r;
                    float dx1 = r.xMax - a.xMin, dx2 = a.xMax - r.xMin, dy1 = r.yMax - a.yMin, dy2 = a.yMax - r.yMin;
                    float mx = Math.Min(dx1, dx2), my = Math.Min(dy1, dy2);
                    var v = b.velocity; var p = b.position;
                    if (my <= mx) { if (dy1 < dy2) { p.y += dy1; if (v.y < 0f) v.y = 0f; } else { p.y -= dy2; if (v.y > 0f) v.y = 0f; } }
                    else { if (dx1 < dx2) { p.x += dx1; if (v.x < 0f) v.x = 0f; } else { p.x -= dx2; if (v.x > 0f) v.x = 0f; } }
                    b.position = p; b.velocity = v;
                    for (int k = 0; k < cols.Count; k++) if ((object)shapes[k].body == b) shapes[k] = ShapeOf(cols[k], b);
                }
            }
            var now = new Dictionary<long, bool>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = 0; j < cols.Count; j++)
                {
                    var ra = shapes[i].body; var rc = shapes[j].body;
                    // A pair needs a rigidbody on at least one side. A kinematic body touching a
                    // static or kinematic one still gets OnCollision messages here, whereas Unity
                    // by default reports such solid contacts only for triggers.
                    if ((object)ra == null || j == i || ((object)rc != null && j < i) || (object)ra == rc) continue;
                    Collider2D a = cols[i], c = cols[j];
                    if (!CanCollide(a, c)) continue;
                    bool trig = a.isTrigger || c.isTrigger;
                    if (!Hit(shapes[i], shapes[j], trig ? 0f : 0.01f)) continue;
                    var k = Key(a, c); now[k] = trig; s_Pair[k] = new[] { a, c };
                    Send(a, c, trig, s_Contacts.ContainsKey(k) ? "Stay" : "Enter");
                }
            foreach (var kv in s_Contacts)
                if (!now.ContainsKey(kv.Key)) { var p = s_Pair[kv.Key]; if (p[0] && p[1]) Send(p[0], p[1], kv.Value, "Exit"); s_Pair.Remove(kv.Key); }
            s_Contacts = now;
        }

        static bool CanCollide(Collider2D a, Collider2D b)
        {
            return a != b && a.Live && b.Live && !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
        }

        static void Send(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            if (trigger) { Deliver(a, "OnTrigger" + phase + "2D", b); Deliver(b, "OnTrigger" + phase + "2D", a); return; }
            Deliver(a, "OnCollision" + phase + "2D", Make(b, a)); Deliver(b, "OnCollision" + phase + "2D", Make(a, b));
        }
        static Collision2D Make(Collider2D other, Collider2D self)
        {
            // The contact point is the centre of the other collider's rectangle. The normal points
            // from that centre to this collider's centre. Unity reports points on the touching
            // surfaces with their surface normals.
            var pt = (Vector2)other.WorldRect().center;
            return new Collision2D { collider = other, otherCollider = self, contacts = new[] { new ContactPoint2D { point = pt, normal = ((Vector2)self.Center - pt).normalized, collider = other, otherCollider = self } } };
        }
        static void Deliver(Collider2D to, string msg, object arg)
        {
            if (!to) return;
            Messages.Send(to.gameObject, msg, arg);
            var rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != to.gameObject) Messages.Send(rb.gameObject, msg, arg);
        }

        // ---- shape tests ----
        static bool Hit(Shape a, Shape b, float slop)
        {
            if (a.circle && b.circle) return (a.c - b.c).magnitude < a.rad + b.rad + slop;
            if (a.circle || b.circle) { var c = a.circle ? a : b; var o = a.circle ? b : a; return CircleRect(c.c, c.rad + slop, o.r); }
            return a.r.xMin < b.r.xMax + slop && b.r.xMin < a.r.xMax + slop && a.r.yMin < b.r.yMax + slop && b.r.yMin < a.r.yMax + slop;
        }
        static bool CircleRect(Vector2 c, float r, Rect rect) { var q = new Vector2(Mathf.Clamp(c.x, rect.xMin, rect.xMax), Mathf.Clamp(c.y, rect.yMin, rect.yMax)); return (q - c).sqrMagnitude <= r * r; }
        static bool SegRect(Vector2 a, Vector2 b, Rect r, out float tHit)
        {
            float t0 = 0f, t1 = 1f; var d = b - a; tHit = 0f;
            for (int i = 0; i < 2; i++)
            {
                float o = a[i], dd = d[i], mn = i == 0 ? r.xMin : r.yMin, mx = i == 0 ? r.xMax : r.yMax;
                if (Math.Abs(dd) < 1e-9f) { if (o < mn || o > mx) return false; continue; }
                float u = (mn - o) / dd, v = (mx - o) / dd; if (u > v) { var t = u; u = v; v = t; }
                t0 = Math.Max(t0, u); t1 = Math.Min(t1, v); if (t0 > t1) return false;
            }
            tHit = t0; return true;
        }
        static bool SegCircle(Vector2 a, Vector2 b, Vector2 c, float r, out float tHit)
        {
            var d = b - a; var f = a - c; float A = Vector2.Dot(d, d), B = 2 * Vector2.Dot(f, d), C = Vector2.Dot(f, f) - r * r; tHit = 0f;
            if (C <= 0f) return true;
            if (A < 1e-12f) return false;
            var disc = B * B - 4 * A * C; if (disc < 0f) return false;
            var t = (-B - Mathf.Sqrt(disc)) / (2 * A); if (t < 0f || t > 1f) return false; tHit = t; return true;
        }
        static bool Cast(Collider2D c, Vector2 a, Vector2 b, float radius, out float t)
        {
            t = 0f;
            if (c.IsCircle) return SegCircle(a, b, c.Center, c.WorldRadius + radius, out t);
            var r = c.WorldRect(); return SegRect(a, b, Rect.MinMaxRect(r.xMin - radius, r.yMin - radius, r.xMax + radius, r.yMax + radius), out t);
        }
        internal static bool Overlaps(Collider2D c, Vector2 min, Vector2 max, float radius)
        {
            if (radius > 0f) return c.IsCircle ? (min - (Vector2)c.Center).magnitude <= radius + c.WorldRadius : CircleRect(min, radius, c.WorldRect());
            var area = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
            if (c.IsCircle) return CircleRect(c.Center, c.WorldRadius, area);
            var r = c.WorldRect();
            return r.xMin <= area.xMax && area.xMin <= r.xMax && r.yMin <= area.yMax && area.yMin <= r.yMax;
        }
        static IEnumerable<Collider2D> Query(int mask, float minDepth, float maxDepth)
        {
            // Disabled colliders on active objects are still returned, because only the object's
            // activity is checked, not the component's enabled flag. Unity's queries skip disabled
            // colliders.
            return All().Where(c => (mask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger) && c.transform.position.z >= minDepth && c.transform.position.z <= maxDepth);
        }
        static RaycastHit2D[] CastAll(Vector2 a, Vector2 b, float radius, int mask, float minDepth, float maxDepth)
        {
            var len = (b - a).magnitude; var hits = new List<RaycastHit2D>();
            foreach (var c in Query(mask, minDepth, maxDepth))
            {
                float t; if (!Cast(c, a, b, radius, out t)) continue;
                // The normal points from the collider's rectangle centre to the ray origin, not
                // along the surface that was hit as in Unity. For example, a ray from (0,5)
                // striking a box centred at (3,0) gets a normal along (-3,5), normalized.
                var p = a + (b - a) * t; var n = (a - (Vector2)c.WorldRect().center).normalized;
                hits.Add(new RaycastHit2D { collider = c, point = p, centroid = p, normal = n, fraction = t, distance = t * len });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        static Vector2 End(Vector2 o, Vector2 d, float dist) { if (float.IsInfinity(dist) || dist > 1e6f) dist = 1e6f; return o + d.normalized * dist; }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) { return CastAll(origin, End(origin, direction, distance), 0f, layerMask, minDepth, maxDepth).FirstOrDefault(); }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) { return CastAll(start, end, 0f, layerMask, minDepth, maxDepth).FirstOrDefault(); }
        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) { return Fill(CastAll(start, end, 0f, layerMask, minDepth, maxDepth), results); }
        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) { return Fill(CastAll(origin, End(origin, direction, distance), radius, layerMask, minDepth, maxDepth), results); }
        static int Fill<T>(T[] src, T[] dst) { int n = Math.Min(src.Length, dst.Length); Array.Copy(src, dst, n); return n; }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) { return OverlapCircleAll(point, radius, layerMask, minDepth, maxDepth).FirstOrDefault(); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) { return Query(layerMask, minDepth, maxDepth).Where(c => Overlaps(c, point, point, Mathf.Max(radius, 1e-6f))).ToArray(); }
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) { return Query(layerMask, minDepth, maxDepth).Where(c => Overlaps(c, Vector2.Min(pointA, pointB), Vector2.Max(pointA, pointB), 0f)).ToArray(); }
    }

    // 3D physics: only what the 2D game touches (gravity, a few component values).
    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
    }
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>
        /// Bounds are a box at the transform's position sized by its lossy scale. BoxCollider's
        /// size is ignored here, while Unity derives bounds from the collider's actual shape.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }
    public class BoxCollider : Collider { public Vector3 size { get; set; } = Vector3.one; }
    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
    }
}
