// Stand-in for Unity's colliders and Physics queries: rays are tested against each collider's shape
// (box, sphere; capsule and mesh colliders as their local bounds) in the collider's own space.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
        public Bounds bounds => Physics.WorldBounds(transform, LocalBounds);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 s = transform.lossyScale;
            if (s.x == 0f || s.y == 0f || s.z == 0f) return false; // a collider scaled to nothing takes no hits
            Matrix4x4 toLocal = transform.worldToLocalMatrix, toWorld = transform.localToWorldMatrix;
            var local = new Ray(toLocal.MultiplyPoint3x4(ray.origin), toLocal.MultiplyVector(ray.direction));
            // When the ray starts inside the shape, LocalHit gives t = 0, so a hit at the ray's
            // origin with distance 0 is reported. Unity's raycasts do not detect a collider the
            // ray starts inside.
            if (!LocalHit(local, out float t, out Vector3 n)) return false;
            Vector3 p = toWorld.MultiplyPoint3x4(local.GetPoint(t));
            float d = Vector3.Distance(ray.origin, p);
            if (d > maxDistance) return false;
            hitInfo = new RaycastHit { point = p, distance = d, normal = toWorld.MultiplyVector(n).normalized, collider = this };
            return true;
        }

        // Ray in local space (direction normalised); t is the local distance to the entry point.
        internal virtual bool LocalHit(Ray r, out float t, out Vector3 normal)
        {
            Bounds b = LocalBounds;
            normal = Vector3.zero;
            if (!b.IntersectRay(r, out t)) return false;
            Vector3 q = r.GetPoint(t) - b.center, e = b.extents;
            int axis = 0;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float f = e[i] > 0f ? Mathf.Abs(q[i]) / e[i] : 1f;
                if (f > best) { best = f; axis = i; }
            }
            normal[axis] = q[axis] >= 0f ? 1f : -1f;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBounds => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBounds => new Bounds(center, Vector3.one * (radius * 2f));

        internal override bool LocalHit(Ray r, out float t, out Vector3 normal)
        {
            Vector3 oc = r.origin - center;
            float b = Vector3.Dot(oc, r.direction), c = oc.sqrMagnitude - radius * radius, disc = b * b - c;
            t = 0f;
            normal = Vector3.zero;
            if (disc < 0f) return false;
            float s = Mathf.Sqrt(disc);
            t = -b - s;
            if (t < 0f) t = c <= 0f ? 0f : -b + s;
            if (t < 0f) return false;
            normal = (r.GetPoint(t) - center).normalized;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Bounds LocalBounds
        {
            get
            {
                Vector3 size = Vector3.one * (radius * 2f);
                size[direction] = Mathf.Max(height, radius * 2f);
                return new Bounds(center, size);
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        internal override Bounds LocalBounds
        {
            get
            {
                Mesh m = sharedMesh ?? GetComponent<MeshFilter>()?.sharedMesh;
                return m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.zero);
            }
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool queriesHitTriggers { get; set; } = true;

        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Matrix4x4 m = t.localToWorldMatrix;
            Vector3 c = local.center, e = local.extents;
            var b = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }

        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in World.LiveObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.m_Components.OfType<Collider>())
                    if (c.enabled && !c.m_Destroyed && (queriesHitTriggers || !c.isTrigger) && c.Raycast(ray, out RaycastHit h, maxDistance))
                        hits.Add(h);
            }
            return hits.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }
    }
}
