// Stand-in for Unity's engine (UnityEngine): colliders, ray and sphere casts and trigger messages,
// written for this project's build. There are no rigid-body dynamics: Rigidbody only records forces.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Answers ray and sphere casts by testing each active collider whose bounds meet the box swept
    /// by the cast and keeping the nearest hit. Each trigger pass pairs triggers with overlapping
    /// colliders to send Enter or Stay messages. The active list is rebuilt only when the engine's
    /// version counter moves, and setting Collider.enabled bumps that counter. Box and mesh
    /// colliders cache their world bounds for the pose they were made for.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct Bounds
    {
        public Vector3 min, max;

        public bool Intersects(Bounds o)
        {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }
    }

    public abstract class Collider : Component
    {
        bool enabledValue = true;
        public bool isTrigger;

        public bool enabled { get { return enabledValue; } set { enabledValue = value; EngineLoop.version++; } }

        internal abstract Bounds WorldBounds();

        internal static bool Same(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }

        // The nearest hit of a sphere of this radius (0 for a ray) moving along a unit direction;
        // a shape that already holds the origin, or that the sphere overlaps at the start, is missed.
        internal abstract bool Cast(Vector3 origin, Vector3 direction, float radius, out float distance, out Vector3 point, out Vector3 normal);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        void Frame(out Vector3 worldCenter, out Quaternion rotation, out Vector3 half)
        {
            Vector3 scale = transform.lossyScale;
            rotation = transform.rotation;
            worldCenter = transform.position + rotation * Vector3.Scale(scale, center);
            Vector3 s = Vector3.Scale(scale, size) * 0.5f;
            half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }

        // The last bounds and the pose they were made for: most boxes do not move in a frame.
        Vector3 boundsPosition, boundsScale, boundsCenter, boundsSize;
        Quaternion boundsRotation;
        Bounds bounds;
        bool hasBounds;

        internal override Bounds WorldBounds()
        {
            Transform t = transform;
            Vector3 p = t.position, s = t.lossyScale;
            Quaternion q = t.rotation;
            if (hasBounds && Same(p, boundsPosition) && Same(s, boundsScale) && Same(center, boundsCenter) && Same(size, boundsSize)
                && q.x == boundsRotation.x && q.y == boundsRotation.y && q.z == boundsRotation.z && q.w == boundsRotation.w) return bounds;
            boundsPosition = p; boundsScale = s; boundsCenter = center; boundsSize = size; boundsRotation = q;
            hasBounds = true;
            Frame(out Vector3 c, out Quaternion r, out Vector3 h);
            Vector3 ax = r * new Vector3(h.x, 0, 0), ay = r * new Vector3(0, h.y, 0), az = r * new Vector3(0, 0, h.z);
            Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            bounds = new Bounds { min = c - e, max = c + e };
            return bounds;
        }

        // Exact against the faces; the box grown by the radius stands in for its rounded edges.
        internal override bool Cast(Vector3 origin, Vector3 direction, float radius, out float distance, out Vector3 point, out Vector3 normal)
        {
            distance = 0; point = normal = Vector3.zero;
            Frame(out Vector3 c, out Quaternion r, out Vector3 h);
            Quaternion inverse = Quaternion.Inverse(r);
            Vector3 o = inverse * (origin - c), d = inverse * direction;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, ee = { h.x + radius, h.y + radius, h.z + radius };
            if (Math.Abs(o.x) <= ee[0] && Math.Abs(o.y) <= ee[1] && Math.Abs(o.z) <= ee[2]) return false;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int axis = -1;
            float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-9f)
                {
                    if (Math.Abs(oo[i]) > ee[i]) return false;
                    continue;
                }
                float t1 = (-ee[i] - oo[i]) / dd[i], t2 = (ee[i] - oo[i]) / dd[i];
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tEnter) { tEnter = near; axis = i; sign = dd[i] > 0 ? -1 : 1; }
                tExit = Math.Min(tExit, far);
            }
            if (axis < 0 || tEnter > tExit || tEnter < 0) return false;
            Vector3 localNormal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
            Vector3 hitCenter = o + d * tEnter;
            Vector3 contact = new Vector3(Mathf.Clamp(hitCenter.x, -h.x, h.x), Mathf.Clamp(hitCenter.y, -h.y, h.y), Mathf.Clamp(hitCenter.z, -h.z, h.z));
            distance = tEnter;
            point = c + r * contact;
            normal = r * localNormal;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        Vector3 WorldCenter() { return transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, center); }

        internal override Bounds WorldBounds()
        {
            Vector3 c = WorldCenter(), e = Vector3.one * WorldRadius();
            return new Bounds { min = c - e, max = c + e };
        }

        internal override bool Cast(Vector3 origin, Vector3 direction, float castRadius, out float distance, out Vector3 point, out Vector3 normal)
        {
            distance = 0; point = normal = Vector3.zero;
            Vector3 c = WorldCenter();
            float rr = WorldRadius() + castRadius;
            Vector3 m = origin - c;
            float cc = Vector3.Dot(m, m) - rr * rr;
            if (cc <= 0) return false;
            float b = Vector3.Dot(m, direction);
            float disc = b * b - cc;
            if (b > 0 || disc < 0) return false;
            distance = -b - (float)Math.Sqrt(disc);
            normal = (origin + direction * distance - c).normalized;
            point = c + normal * WorldRadius();
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        Vector3[] world;
        Bounds bounds;
        (Vector3, Quaternion, Vector3, Mesh, int) cachedFor;

        Vector3[] WorldTriangles()
        {
            var key = (transform.position, transform.rotation, transform.lossyScale, sharedMesh, sharedMesh == null ? 0 : sharedMesh.version);
            if (world != null && key.Equals(cachedFor)) return world;
            cachedFor = key;
            int[] tris = sharedMesh == null ? new int[0] : sharedMesh.trianglesValue;
            Vector3[] verts = sharedMesh == null ? new Vector3[0] : sharedMesh.verticesValue;
            world = new Vector3[tris.Length];
            Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
            for (int i = 0; i < tris.Length; i++)
            {
                Vector3 p = key.Item1 + key.Item2 * Vector3.Scale(key.Item3, verts[tris[i]]);
                world[i] = p;
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            bounds = new Bounds { min = min, max = max };
            return world;
        }

        internal override Bounds WorldBounds()
        {
            WorldTriangles();
            return bounds;
        }

        // Exact against the faces (two-sided); where a sphere meets an edge first, the centre ray's
        // hit, moved back by the radius, stands in.
        internal override bool Cast(Vector3 origin, Vector3 direction, float radius, out float distance, out Vector3 point, out Vector3 normal)
        {
            distance = float.MaxValue; point = normal = Vector3.zero;
            Vector3[] w = WorldTriangles();
            bool found = false;
            for (int i = 0; i + 2 < w.Length; i += 3)
            {
                Vector3 a = w[i], b = w[i + 1], c = w[i + 2];
                Vector3 n = Vector3.Cross(b - a, c - a).normalized;
                if (n == Vector3.zero) continue;
                float s = Vector3.Dot(n, origin - a);
                // Flipping the normal to face the origin lets back faces be hit too, whereas
                // Unity's queries skip mesh back faces by default (Physics.queriesHitBackfaces).
                if (s < 0) { n = -n; s = -s; }
                float approach = Vector3.Dot(n, direction);
                if (s <= radius)
                {
                    if (Inside(origin - n * s, a, b, c, n)) return false;
                    continue;
                }
                if (approach >= -1e-9f) continue;
                float t = (radius - s) / approach;
                Vector3 contact = origin + direction * t - n * radius;
                if (!Inside(contact, a, b, c, n))
                {
                    if (radius <= 0) continue;
                    float tRay = -s / approach;
                    contact = origin + direction * tRay;
                    if (!Inside(contact, a, b, c, n)) continue;
                    t = Math.Max(0, tRay - radius);
                }
                if (t < distance)
                {
                    distance = t; point = contact; normal = n; found = true;
                }
            }
            return found;
        }

        static bool Inside(Vector3 p, Vector3 a, Vector3 b, Vector3 c, Vector3 n)
        {
            return Vector3.Dot(Vector3.Cross(b - a, p - a), n) >= -1e-6f
                && Vector3.Dot(Vector3.Cross(c - b, p - b), n) >= -1e-6f
                && Vector3.Dot(Vector3.Cross(a - c, p - c), n) >= -1e-6f
                || Vector3.Dot(Vector3.Cross(b - a, p - a), n) <= 1e-6f
                && Vector3.Dot(Vector3.Cross(c - b, p - b), n) <= 1e-6f
                && Vector3.Dot(Vector3.Cross(a - c, p - c), n) <= 1e-6f;
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Velocity changes at once, with a fixed 0.02 s step for Force and Acceleration,
            // whereas Unity applies forces at its next physics step. Nothing here reads useGravity
            // or moves the body by its velocity.
            velocity += mode == ForceMode.VelocityChange ? force : mode == ForceMode.Acceleration ? force * 0.02f : mode == ForceMode.Impulse ? force / mass : force / mass * 0.02f;
        }

        /// <summary>
        /// Torque is divided by mass here, where Unity uses the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque) { angularVelocity += torque / mass * 0.02f; }
        public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
        public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.rotation * torque); }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static List<Collider> colliders = new List<Collider>();
        // Every collider attached and not yet destroyed, in creation order (scenes hold far more
        // objects than colliders).
        static List<Collider> attached = new List<Collider>();
        static int collidersVersion = -1;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            colliders.Clear();
            attached.Clear();
            collidersVersion = -1;
            touching.Clear();
        }

        internal static void Attached(Collider c) { attached.Add(c); }

        // The colliders that count: enabled, on an active object of a loaded scene.
        static List<Collider> Active()
        {
            if (collidersVersion == EngineLoop.version) return colliders;
            attached.RemoveAll(c => c.destroyed);
            colliders = attached.Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            collidersVersion = EngineLoop.version;
            return colliders;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            return SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = maxDistance;
            bool found = false;
            // Broad phase: only colliders whose bounds meet the box swept by the sphere are tried.
            bool bounded = !float.IsInfinity(maxDistance) && maxDistance < 1e6f;
            Vector3 end = bounded ? origin + dir * maxDistance : origin;
            Vector3 grow = Vector3.one * (radius + 1e-3f);
            Bounds sweep = new Bounds
            {
                min = new Vector3(Math.Min(origin.x, end.x), Math.Min(origin.y, end.y), Math.Min(origin.z, end.z)) - grow,
                max = new Vector3(Math.Max(origin.x, end.x), Math.Max(origin.y, end.y), Math.Max(origin.z, end.z)) + grow,
            };
            foreach (Collider c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (bounded && !sweep.Intersects(c.WorldBounds())) continue;
                if (!c.Cast(origin, dir, radius, out float d, out Vector3 p, out Vector3 n) || d > best) continue;
                best = d;
                found = true;
                hitInfo = new RaycastHit { point = p, normal = n, distance = d, collider = c };
            }
            return found;
        }

        // Enter in the first frame a trigger and another collider overlap, Stay in each later one.
        internal static void TriggerPass()
        {
            List<Collider> all = Active().Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy).ToList();
            Bounds[] bounds = all.Select(c => c.WorldBounds()).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                if (!all[i].isTrigger) continue;
                for (int j = 0; j < all.Count; j++)
                {
                    if (i == j || (all[j].isTrigger && j < i) || !bounds[i].Intersects(bounds[j])) continue;
                    if (all[i].transform.root == all[j].transform.root) continue;
                    now.Add((all[i], all[j]));
                }
            }
            // No OnTriggerExit is sent when a pair stops overlapping, and overlap is judged by
            // world bounds alone. Unity sends Exit, tests the real shapes and needs a Rigidbody on
            // one side.
            foreach (var pair in now)
            {
                string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                Notify(pair.Item1, pair.Item2, message);
                Notify(pair.Item2, pair.Item1, message);
            }
            touching = now;
        }

        static void Notify(Collider self, Collider other, string message)
        {
            if (self.destroyed || other.destroyed) return;
            // Only enabled behaviours get the message here, whereas Unity also sends trigger
            // messages to disabled MonoBehaviours.
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled && mb.awoken && !mb.destroyed) EngineLoop.Send(mb, message, other);
        }
    }
}
