// Stand-in for Unity's physics: box colliders along the world axes (rotation ignored), trigger
// enters after each frame's updates, and raycasts against the same boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        private static int s_NextId;
        internal readonly int m_Id = s_NextId++;
        public bool enabled = true;
        public bool isTrigger;

        internal bool Live { get { return !IsGone && enabled && gameObject.activeInHierarchy; } }

        internal virtual void Bounds(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 mid = transform.position;
            // Unity's BoxCollider is offset by its center and turns with the transform's rotation;
            // this box has no center and stays aligned to the world axes.
            Vector3 half = Vector3.Scale(size, scale) / 2;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            min = mid - half;
            max = mid + half;
        }
    }

    public class Collision
    {
    }

    public struct LayerMask
    {
        private int m_Mask;

        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction / Vector3.Distance(direction, Vector3.zero);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        private static HashSet<(int, int)> s_Touching = new HashSet<(int, int)>();

        internal static void Reset()
        {
            s_Touching = new HashSet<(int, int)>();
        }

        /// <summary>Each pair that begins to overlap sends OnTriggerEnter(other) to each collider's own GameObject.</summary>
        internal static void Step()
        {
            Collider[] live = Scene.s_Colliders.Where(c => c.Live).ToArray();
            var min = new Vector3[live.Length];
            var max = new Vector3[live.Length];
            for (int i = 0; i < live.Length; i++)
            {
                live[i].Bounds(out min[i], out max[i]);
            }
            var touching = new HashSet<(int, int)>();
            var entering = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    if (min[i].x < max[j].x && min[j].x < max[i].x && min[i].y < max[j].y && min[j].y < max[i].y && min[i].z < max[j].z && min[j].z < max[i].z)
                    {
                        var key = (Math.Min(live[i].m_Id, live[j].m_Id), Math.Max(live[i].m_Id, live[j].m_Id));
                        touching.Add(key);
                        if (!s_Touching.Contains(key))
                        {
                            entering.Add((live[i], live[j]));
                        }
                    }
                }
            }
            s_Touching = touching;
            // OnTriggerEnter goes out even when neither collider is a trigger, where Unity would
            // send OnCollisionEnter or nothing; no Stay or Exit message is ever sent.
            foreach ((Collider a, Collider b) in entering)
            {
                if (a.Live && b.Live)
                {
                    Scene.SendMessage(a.gameObject, "OnTriggerEnter", b);
                }
                if (a.Live && b.Live)
                {
                    Scene.SendMessage(b.gameObject, "OnTriggerEnter", a);
                }
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float best = float.MaxValue;
            foreach (Collider c in Scene.s_Colliders.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                c.Bounds(out Vector3 min, out Vector3 max);
                // With near starting at 0, a ray whose origin is inside a box hits it at the
                // origin, whereas Unity's Raycast misses colliders it starts inside.
                float near = 0;
                float far = maxDistance;
                if (Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)
                    && Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
                    && Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far)
                    && near < best)
                {
                    best = near;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        private static bool Slab(float origin, float dir, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(dir) < 1e-6f)
            {
                return origin >= min && origin <= max;
            }
            float t1 = (min - origin) / dir;
            float t2 = (max - origin) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
