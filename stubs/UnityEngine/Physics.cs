// Stand-in for the Unity engine: box colliders, rays and rigid bodies, with no physics engine.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// The box is taken as lined up with the world's axes, around position + center.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1.0f, 1.0f, 1.0f);

        internal Vector3 min
        {
            get { return transform.position + center - size * 0.5f; }
        }

        internal Vector3 max
        {
            get { return transform.position + center + size * 0.5f; }
        }

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 low = min, high = max, otherLow = other.min, otherHigh = other.max;

            return low.x < otherHigh.x && otherLow.x < high.x
                && low.y < otherHigh.y && otherLow.y < high.y
                && low.z < otherHigh.z && otherLow.z < high.z;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
            this.origin = origin;
            this.direction = direction * (1.0f / length);
        }
    }

    public static class Physics
    {
        /// <summary>
        /// True when the ray meets an enabled box within maxDistance; a box that holds the ray's
        /// origin is not met.
        /// </summary>
        public static bool Raycast(Ray ray, float maxDistance)
        {
            foreach (BoxCollider box in Engine.Colliders())
            {
                Vector3 boxMin = box.min;
                Vector3 boxMax = box.max;
                float near = 0.0f;
                float far = maxDistance;
                bool inside = true;

                for (int axis = 0; axis < 3; axis++)
                {
                    float origin = _Axis(ray.origin, axis);
                    float direction = _Axis(ray.direction, axis);
                    float low = _Axis(boxMin, axis);
                    float high = _Axis(boxMax, axis);

                    inside &= origin > low && origin < high;

                    if (direction == 0.0f)
                    {
                        if (origin < low || origin > high)
                            far = -1.0f;

                        continue;
                    }

                    float t1 = (low - origin) / direction;
                    float t2 = (high - origin) / direction;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }

                if (!inside && near <= far)
                    return true;
            }

            return false;
        }

        private static float _Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }
    }

    /// <summary>
    /// A body that is not kinematic keeps the velocity that forces give it, with no gravity or
    /// drag.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;

        /// <summary>
        /// Pushes for one physics step of 0.02 s on a mass of 1.
        /// </summary>
        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
                velocity = velocity + force * 0.02f;
        }
    }
}
