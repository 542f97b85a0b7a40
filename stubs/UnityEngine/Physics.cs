// Part of the plain stand-in for the Unity engine (see README): colliders and ray casts. A rigidbody
// keeps its flags; there is no simulation (a physics solver is not rebuilt).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        public Bounds bounds
        {
            get { return Physics.WorldBounds(transform, localBounds); }
        }

        internal virtual Bounds localBounds
        {
            get { return new Bounds(); }
        }

        // Distance along a ray given in the collider's local space, or -1.
        internal virtual float Intersect(Vector3 origin, Vector3 direction)
        {
            return -1;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds localBounds
        {
            get { return new Bounds(center, size); }
        }

        internal override float Intersect(Vector3 o, Vector3 d)
        {
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return -1;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            // A ray starting inside the box does not hit it, as in the engine.
            return near <= far && near >= 0 ? near : -1;
        }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        Mesh mesh
        {
            get
            {
                if (sharedMesh != null) return sharedMesh;
                MeshFilter f = GetComponent<MeshFilter>();
                return f == null ? null : f.sharedMesh;
            }
        }

        internal override Bounds localBounds
        {
            get { return mesh == null ? new Bounds() : mesh.bounds; }
        }

        internal override float Intersect(Vector3 o, Vector3 d)
        {
            Mesh m = mesh;
            if (m == null) return -1;
            Vector3[] v = m.rawVertices;
            int[] tri = m.rawTriangles;
            float best = -1;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
                Vector3 p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                // Triangles are hit from either side here because only the size of det is tested,
                // unlike Unity, whose ray casts skip the back faces of a mesh collider unless
                // Physics.queriesHitBackfaces is set.
                if (Mathf.Abs(det) < 1e-12f) continue;
                Vector3 s = o - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0 || u > 1) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(d, q) / det;
                if (w < 0 || u + w > 1) continue;
                float t = Vector3.Dot(e2, q) / det;
                if (t >= 0 && (best < 0 || t < best)) best = t;
            }
            return best;
        }
    }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;

        /// <summary>
        /// Always true in this stub, since nothing is simulated; in Unity it reports whether the
        /// physics engine has put the body to sleep.
        /// </summary>
        public bool IsSleeping()
        {
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = new RaycastHit();
            if (hits.Length == 0) return false;
            hitInfo = hits[0];
            foreach (RaycastHit h in hits)
            {
                if (h.distance < hitInfo.distance) hitInfo = h;
            }
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers);
        }

        /// <summary>Hits on enabled colliders of active objects, the Ignore Raycast layer left out.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Component c in Engine.components.ToArray())
            {
                Collider col = c as Collider;
                if (col == null || col.destroyed || !col.enabled || !col.gameObject.activeInHierarchy) continue;
                int layer = col.gameObject.layer;
                if (layer == 2 || (layerMask & (1 << layer)) == 0) continue;
                Transform t = col.transform;
                Vector3 o = t.InverseTransformPoint(ray.origin);
                Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
                float dist = col.Intersect(o, d);
                if (dist < 0 || dist > maxDistance) continue;
                RaycastHit hit = new RaycastHit();
                hit.distance = dist;
                hit.point = ray.GetPoint(dist);
                hit.collider = col;
                hits.Add(hit);
            }
            return hits.ToArray();
        }

        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            Bounds b = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                b.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
            }
            return b;
        }
    }
}
