// Stand-in for UnityEngine (Unity's physics): colliders, Rigidbody, raycasts against axis-aligned boxes, and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity = Vector3.zero;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Unlike Unity, this stub tests only enabled BoxColliders, treats each box as axis-aligned
        /// (object rotation is ignored) and checks every layer, including Ignore Raycast, which
        /// Unity's default mask skips.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
                return false;
            bool hit = false;
            foreach (GameObject go in PlayerLoop.objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    BoxCollider box = c as BoxCollider;
                    if (box == null || !box.enabled)
                        continue;
                    Vector3 scale = go.transform.lossyScale;
                    Vector3 center = go.transform.position + Vector3.Scale(box.center, scale);
                    Vector3 half = Vector3.Scale(box.size, scale) * 0.5f;
                    half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
                    float distance;
                    if (!Intersect(origin, dir, center - half, center + half, out distance))
                        continue;
                    if (distance <= maxDistance && (!hit || distance < hitInfo.distance))
                    {
                        hit = true;
                        hitInfo.collider = box;
                        hitInfo.distance = distance;
                        hitInfo.point = origin + dir * distance;
                    }
                }
            }
            return hit;
        }

        static bool Intersect(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float distance)
        {
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            distance = 0f;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { dir.x, dir.y, dir.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near < 0f)
                return false;
            distance = near;
            return true;
        }
    }

    public struct LayerMask
    {
        static Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        static int nextLayer = 8;

        /// <summary>
        /// An unknown name is given a new layer number, counting up from 8, and that number is
        /// remembered for later calls, unlike Unity, which returns -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!layers.TryGetValue(layerName, out int layer))
            {
                layer = nextLayer++;
                layers[layerName] = layer;
            }
            return layer;
        }

    }
}
