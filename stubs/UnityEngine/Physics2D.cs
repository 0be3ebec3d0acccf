// Stand-in for UnityEngine's 2D physics (Physics2D, Rigidbody2D, colliders, joints, LayerMask): shapes are world axis-aligned bounds, no solver.
// Host API: LayerMask.Register(name, layer) gives a layer name its number (built in: Default 0, TransparentFX 1, Ignore Raycast 2, Water 4, UI 5);
//   Physics2D.IgnoreLayerCollision(a, b[, ignore]) keeps two layers from touching (Unity's layer collision matrix, all layers touch by default);
//   Rigidbody2D.mass (1) divides forces; Collider2D.offset, BoxCollider2D.size (1,1), CircleCollider2D.radius (0.5), PolygonCollider2D.points shape colliders.
// A deactivated object's Rigidbody2D loses its velocity (Unity removes its body from the world and rebuilds it at rest): pooled shells start anew.
// Each fixed step the engine calls Physics2D.Simulate(dt): bodies move, dynamic ones are pushed out of static colliders, trigger/collision messages are sent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    /// <summary>
    /// Lacks Unity's FreezePositionY (2) and the combined values FreezePosition (3) and FreezeAll
    /// (7).
    /// </summary>
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezeRotation = 4 }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
        int mask;
        public static implicit operator LayerMask(int v) => new LayerMask { mask = v };
        public static void Register(string name, int layer) { layers[name] = layer; }
        public static int NameToLayer(string name) => name != null && layers.TryGetValue(name, out int l) ? l : -1;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity, centerOfMass;
        public float angularVelocity, gravityScale = 1f, mass = 1f, angularDrag = 0.05f;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        internal Vector2 force;
        internal Vector2? moveTo;

        public Vector2 position
        {
            get => transform.position;
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }
        public float rotation
        {
            get { Quaternion q = transform.rotation; return (float)(Math.Atan2(2.0 * (q.w * q.z + q.x * q.y), 1.0 - 2.0 * (q.y * q.y + q.z * q.z)) * 180.0 / Math.PI); }
            set => Physics2D.Turn(this, value - rotation);
        }
        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f;
        }
        public void AddRelativeForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force) => AddForce(Quaternion.Euler(0f, 0f, rotation) * (Vector3)f, mode);
        public void MovePosition(Vector2 p) { moveTo = p; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public Bounds bounds { get { Physics2D.Box b = Physics2D.BoxOf(this); return new Bounds(new Vector3((b.x0 + b.x1) / 2, (b.y0 + b.y1) / 2, transform.position.z), new Vector3(b.x1 - b.x0, b.y1 - b.y0, 0f)); } }
        internal virtual Vector2[] Shape() => new[] { offset };
        internal virtual float Radius() => 0f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2[] Shape()
        {
            float w = size.x / 2, h = size.y / 2;
            return new[] { offset + new Vector2(-w, -h), offset + new Vector2(w, -h), offset + new Vector2(w, h), offset + new Vector2(-w, h) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius() => radius;
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Vector2[] Shape()
        {
            if (points == null || points.Length == 0) return base.Shape();
            var r = new Vector2[points.Length];
            for (int i = 0; i < r.Length; i++) r[i] = points[i] + offset;
            return r;
        }
    }

    public struct JointMotor2D { public float motorSpeed, maxMotorTorque; }
    public class Joint2D : Behaviour { public Rigidbody2D connectedBody; }
    public class AnchoredJoint2D : Joint2D { public Vector2 anchor, connectedAnchor; }
    public class HingeJoint2D : AnchoredJoint2D { public JointMotor2D motor; }
    public class FixedJoint2D : AnchoredJoint2D { }
    public class DistanceJoint2D : AnchoredJoint2D { }

    public struct ContactPoint2D { public Vector2 point { get; internal set; } }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;
        public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
    }

    public struct RaycastHit2D
    {
        public Vector2 point, normal;
        public Collider2D collider;
        /// <summary>
        /// This is internal here, so callers cannot read the hit distance, which Unity exposes
        /// publicly.
        /// </summary>
        internal float distance;
        public Transform transform { get { if (collider == null) return null; Rigidbody2D rb = collider.attachedRigidbody; return rb != null ? rb.transform : collider.transform; } }
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static int velocityIterations = 8;
        const int DefaultLayers = ~(1 << 2);
        const float Skin = 0.005f;
        static readonly int[] ignored = new int[32];
        static Dictionary<(int, int), (Collider2D, Collider2D, bool)> touching = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            if (ignore) { ignored[a] |= 1 << b; ignored[b] |= 1 << a; } else { ignored[a] &= ~(1 << b); ignored[b] &= ~(1 << a); }
        }

        internal struct Box
        {
            public float x0, y0, x1, y1;
            public bool Touches(Box o, float eps) => x0 <= o.x1 + eps && o.x0 <= x1 + eps && y0 <= o.y1 + eps && o.y0 <= y1 + eps;
        }

        internal static Box BoxOf(Collider2D c)
        {
            Transform t = c.transform;
            Box b = new Box { x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue };
            float r = c.Radius();
            if (r > 0f)
            {
                float s = 1f;
                // The radius is multiplied by the larger of |x| and |y| scale of each transform in
                // turn, up the chain. A parent scaled (2,1) over a child scaled (1,2) gives 4
                // here. Unity takes the larger axis of the combined scale (2,2) and gives 2.
                for (Transform p = t; p != null; p = p.parent) s *= Math.Max(Math.Abs(p.localScale.x), Math.Abs(p.localScale.y));
                r *= s;
            }
            foreach (Vector2 v in c.Shape())
            {
                Vector3 w = v;
                for (Transform p = t; p != null; p = p.parent) w = p.localRotation * Vector3.Scale(p.localScale, w) + p.localPosition;
                b.x0 = Math.Min(b.x0, w.x - r); b.x1 = Math.Max(b.x1, w.x + r); b.y0 = Math.Min(b.y0, w.y - r); b.y1 = Math.Max(b.y1, w.y + r);
            }
            return b;
        }

        static bool Live(Component c) => c != null && c.gameObject.activeInHierarchy && (!(c is Behaviour be) || be.enabled);

        static List<Collider2D> Colliders(int mask)
        {
            var list = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
                if (Live(c) && (mask & (1 << c.gameObject.layer)) != 0) list.Add(c);
            return list;
        }

        static bool Ray(Box b, Vector2 o, Vector2 d, float max, out float t, out Vector2 n)
        {
            t = 0f; n = -d;
            if (o.x >= b.x0 && o.x <= b.x1 && o.y >= b.y0 && o.y <= b.y1) return true;
            float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
            Vector2 n0 = Vector2.zero;
            if (!Slab(o.x, d.x, b.x0, b.x1, ref t0, ref t1, ref n0, Vector2.right)) return false;
            if (!Slab(o.y, d.y, b.y0, b.y1, ref t0, ref t1, ref n0, Vector2.up)) return false;
            if (t0 < 0f || t0 > max) return false;
            t = t0; n = n0;
            return true;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float t0, ref float t1, ref Vector2 n0, Vector2 axis)
        {
            if (Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
            float a = (lo - o) / d, b = (hi - o) / d;
            Vector2 na = -axis;
            if (a > b) { float s = a; a = b; b = s; na = axis; }
            if (a > t0) { t0 = a; n0 = na; }
            t1 = Math.Min(t1, b);
            return t0 <= t1;
        }

        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 half, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 d = direction.normalized;
            foreach (Collider2D c in Colliders(layerMask))
            {
                Box b = BoxOf(c);
                Box g = new Box { x0 = b.x0 - half.x, y0 = b.y0 - half.y, x1 = b.x1 + half.x, y1 = b.y1 + half.y };
                if (!Ray(g, origin, d, distance, out float t, out Vector2 n)) continue;
                Vector2 at = origin + d * t;
                hits.Add(new RaycastHit2D { collider = c, distance = t, normal = n, point = new Vector2(Mathf.Clamp(at.x, b.x0, b.x1), Mathf.Clamp(at.y, b.y0, b.y1)) });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        static RaycastHit2D First(List<RaycastHit2D> hits) => hits.Count > 0 ? hits[0] : default(RaycastHit2D);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultLayers)
            => First(Cast(origin, Vector2.zero, direction, distance, layerMask));

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultLayers)
            => Cast(origin, Vector2.zero, direction, distance, layerMask).ToArray();

        /// <summary>
        /// The angle is ignored, so the box is swept unrotated. Each target's world bounds are
        /// grown by half the size and then hit with a ray from the origin.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultLayers)
            => First(Cast(origin, size / 2, direction, distance, layerMask));

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultLayers)
        {
            return Colliders(layerMask).FindAll(c =>
            {
                Box b = BoxOf(c);
                float dx = point.x - Mathf.Clamp(point.x, b.x0, b.x1), dy = point.y - Mathf.Clamp(point.y, b.y0, b.y1);
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        }

        /// <summary>
        /// The angle is ignored here, so the query box always stays axis-aligned, unlike Unity's
        /// rotated box.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultLayers)
        {
            Box q = new Box { x0 = point.x - size.x / 2, y0 = point.y - size.y / 2, x1 = point.x + size.x / 2, y1 = point.y + size.y / 2 };
            return Colliders(layerMask).FindAll(c => BoxOf(c).Touches(q, 0f)).ToArray();
        }

        static bool Ignored(Collider2D a, Collider2D b) => (ignored[a.gameObject.layer & 31] & (1 << (b.gameObject.layer & 31))) != 0;

        // A body held by an enabled joint to a body above it in the hierarchy (or to the world, or to an outside body from its own joint)
        // is not integrated: it moves with its transform parent, and its colliders count as the leader's.
        static Dictionary<Rigidbody2D, Rigidbody2D> Leaders()
        {
            var lead = new Dictionary<Rigidbody2D, Rigidbody2D>(ReferenceEqualityComparer.Instance);
            foreach (Joint2D j in Object.FindObjectsOfType<Joint2D>())
            {
                if (!Live(j)) continue;
                Rigidbody2D own = j.GetComponent<Rigidbody2D>(), other = j.connectedBody;
                if (own == null) continue;
                if (other != null && Below(other.transform, own.transform)) lead[other] = own; else lead[own] = other;
            }
            return lead;
        }

        static bool Below(Transform t, Transform above) { for (t = t.parent; t != null; t = t.parent) if (t == above) return true; return false; }

        static Rigidbody2D Root(Rigidbody2D rb, Dictionary<Rigidbody2D, Rigidbody2D> lead)
        {
            for (int i = 0; i < 8 && rb != null && lead.TryGetValue(rb, out Rigidbody2D next) && next != null; i++) rb = next;
            return rb;
        }

        internal static void Turn(Rigidbody2D rb, float degrees)
        {
            if (degrees != 0f) rb.transform.rotation = Quaternion.Euler(0f, 0f, degrees) * rb.transform.rotation;
        }

        internal static void Simulate(float dt)
        {
            var lead = Leaders();
            var bodies = new List<Rigidbody2D>();
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>()) if (Live(rb)) bodies.Add(rb);
            foreach (Rigidbody2D rb in bodies)
            {
                if (lead.ContainsKey(rb)) { rb.force = Vector2.zero; rb.moveTo = null; continue; }
                bool freezeX = (rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0, freezeR = (rb.constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
                if (!rb.isKinematic)
                {
                    rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                    rb.angularVelocity *= 1f / (1f + rb.angularDrag * dt);
                }
                if (freezeX) rb.velocity = new Vector2(0f, rb.velocity.y);
                if (freezeR) rb.angularVelocity = 0f;
                if (rb.moveTo.HasValue) rb.position = rb.moveTo.Value; else rb.position += rb.velocity * dt;
                Turn(rb, rb.angularVelocity * dt);
                rb.force = Vector2.zero; rb.moveTo = null;
            }

            var colliders = Colliders(-1);
            var roots = new Dictionary<Collider2D, Rigidbody2D>(ReferenceEqualityComparer.Instance);
            var boxes = new Dictionary<Collider2D, Box>(ReferenceEqualityComparer.Instance);
            foreach (Collider2D c in colliders) { roots[c] = Root(c.attachedRigidbody, lead); boxes[c] = BoxOf(c); }
            // Only non-trigger colliders that are static or on kinematic bodies push others out.
            // Two dynamic bodies pass through each other here, where Unity's solver would separate
            // them.
            var statics = colliders.FindAll(c => !c.isTrigger && (roots[c] == null || roots[c].isKinematic));
            foreach (Collider2D c in colliders)
            {
                Rigidbody2D rb = roots[c];
                if (c.isTrigger || rb == null || rb.isKinematic || lead.ContainsKey(rb)) continue;
                foreach (Collider2D s in statics)
                {
                    if (roots[s] == rb || Ignored(c, s)) continue;
                    Box a = BoxOf(c), b = boxes[s];
                    if (!a.Touches(b, -1e-4f)) continue;
                    float up = b.y1 - a.y0, down = a.y1 - b.y0, right = b.x1 - a.x0, left = a.x1 - b.x0;
                    float side = Math.Min(Math.Min(left, right), down);
                    Vector2 v = rb.velocity;
                    // The upward push wins whenever it is no deeper than the least of the other
                    // overlaps or half the body's height. A box 1 high that sinks 0.4 into a ledge
                    // while overlapping it 0.1 sideways is lifted 0.4 onto it. Unity's solver
                    // would separate it along the smaller overlap.
                    if (up <= Math.Max(side, (a.y1 - a.y0) / 2)) { rb.position += new Vector2(0f, up); if (v.y < 0f) v.y = 0f; }
                    else if (down == side) { rb.position -= new Vector2(0f, down); if (v.y > 0f) v.y = 0f; }
                    else if (right == side) { rb.position += new Vector2(right, 0f); if (v.x < 0f) v.x = 0f; }
                    else { rb.position -= new Vector2(left, 0f); if (v.x > 0f) v.x = 0f; }
                    rb.velocity = v;
                }
            }
            foreach (Rigidbody2D rb in bodies)
            {
                Rigidbody2D r = Root(rb, lead);
                if (r != rb && r != null) rb.velocity = r.velocity;
            }

            foreach (Collider2D c in colliders) if (roots[c] != null) boxes[c] = BoxOf(c);
            var now = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D a = colliders[i];
                Rigidbody2D ra = roots[a];
                if (ra == null) continue;
                for (int k = 0; k < colliders.Count; k++)
                {
                    Collider2D b = colliders[k];
                    Rigidbody2D rb = roots[b];
                    if (k == i || rb != null && k < i || ra == rb || Ignored(a, b) || !boxes[a].Touches(boxes[b], Skin)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && ra.isKinematic && (rb == null || rb.isKinematic)) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    now[ia < ib ? (ia, ib) : (ib, ia)] = (a, b, trigger);
                }
            }
            var events = new List<(Collider2D, Collider2D, bool, string)>();
            foreach (var p in now) events.Add((p.Value.Item1, p.Value.Item2, p.Value.Item3, touching.ContainsKey(p.Key) ? "Stay2D" : "Enter2D"));
            foreach (var p in touching) if (!now.ContainsKey(p.Key)) events.Add((p.Value.Item1, p.Value.Item2, p.Value.Item3, "Exit2D"));
            touching = now;
            foreach (var (a, b, trigger, kind) in events)
            {
                Send(a, b, trigger, kind);
                Send(b, a, trigger, kind);
            }
        }

        static void Send(Collider2D self, Collider2D other, bool trigger, string kind)
        {
            if (self == null || !self.gameObject.activeInHierarchy) return;
            object arg = other;
            if (!trigger && kind == "Exit2D") arg = new Collision2D { collider = other, contacts = new ContactPoint2D[0] };
            else if (!trigger)
            {
                Box a = BoxOf(self), b = BoxOf(other);
                // The single contact point is the centre of the overlap of the two world bounds.
                // Unity reports points on the colliders' surfaces, and can report several per
                // pair.
                Vector2 p = new Vector2((Math.Max(a.x0, b.x0) + Math.Min(a.x1, b.x1)) / 2, (Math.Max(a.y0, b.y0) + Math.Min(a.y1, b.y1)) / 2);
                arg = new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { point = p } } };
            }
            string msg = (trigger ? "OnTrigger" : "OnCollision") + kind;
            GameObject go = self.gameObject;
            Engine.Message(go, msg, arg);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go) Engine.Message(rb.gameObject, msg, arg);
        }
    }
}
