// Stand-in for the Unity engine: rigidbodies, sphere and box colliders, and the physics queries over them.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public abstract class Collider : Component
    {
        // The distance along the ray (direction normalised) to where it enters; negative when it misses or starts inside.
        internal abstract float Cast(Vector3 origin, Vector3 direction);

        // The distance from the point to the collider; 0 inside.
        internal abstract float Distance(Vector3 point);
    }

    public class SphereCollider : Collider
    {
        /// <summary>
        /// There is no center offset, unlike Unity's SphereCollider, so the sphere always sits on
        /// the transform's position.
        /// </summary>
        public float radius = 0.5f;

        float scaledRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override float Cast(Vector3 origin, Vector3 direction)
        {
            Vector3 offset = origin - transform.position;
            float r = scaledRadius, b = Vector3.Dot(offset, direction), c = offset.sqrMagnitude - r * r;
            if (c <= 0 || b * b - c < 0)
            {
                return -1;
            }
            return -b - (float)Math.Sqrt(b * b - c);
        }

        internal override float Distance(Vector3 point)
        {
            return Math.Max(0, Vector3.Distance(point, transform.position) - scaledRadius);
        }
    }

    // Axis-aligned: a unit cube scaled by the transform.
    public class BoxCollider : Collider
    {
        /// <summary>
        /// Unity's BoxCollider has center and size fields and follows the transform's rotation.
        /// This stub has neither field and stays axis-aligned.
        /// </summary>
        Vector3 half { get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f; } }

        internal override float Cast(Vector3 origin, Vector3 direction)
        {
            Vector3 center = transform.position, h = half;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(direction[i]) < 1e-8f)
                {
                    if (Math.Abs(origin[i] - center[i]) > h[i])
                    {
                        return -1;
                    }
                    continue;
                }
                float t1 = (center[i] - h[i] - origin[i]) / direction[i], t2 = (center[i] + h[i] - origin[i]) / direction[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter >= 0 && enter <= exit ? enter : -1;
        }

        internal override float Distance(Vector3 point)
        {
            Vector3 center = transform.position, h = half;
            Vector3 outside = new Vector3(
                Math.Max(0, Math.Abs(point.x - center.x) - h.x),
                Math.Max(0, Math.Abs(point.y - center.y) - h.y),
                Math.Max(0, Math.Abs(point.z - center.z) - h.z));
            return outside.magnitude;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// Unity's default mask leaves out the Ignore Raycast layer, but this stub's default hits
        /// every layer.
        /// </summary>
        const int AllLayers = -1;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Raycast(origin, direction, out _, maxDistance, AllLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, AllLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            direction = direction.normalized;
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (Collider collider in Colliders(layerMask))
            {
                float distance = collider.Cast(origin, direction);
                if (distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { point = origin + direction * distance, collider = collider };
                }
            }
            return hitInfo.collider != null;
        }

        // Touching counts: a small tolerance absorbs the rounding of colliders placed to just touch.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => c.Distance(position) <= radius + 1e-3f).ToArray();
        }

        static Collider[] Colliders(int layerMask)
        {
            return Engine.Components(typeof(Collider)).Cast<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).ToArray();
        }
    }
}
