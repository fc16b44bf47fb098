using UnityEngine;

namespace ZenteNix.UnityExtensions
{
    /// <summary>
    /// Extension methods for the Transform class.
    /// </summary>
    public static class TransformExtensions
    {
        /// <summary>
        /// Sets the coordinate value of a Transform.
        /// </summary>
        /// <param name="transform">The transform.</param>
        /// <param name="value">The value.</param>
        /// <param name="local">if set to <c>true</c> [local].</param>
        public static void SetX(this Transform transform, float value, bool local = false)
        {
            // With local set, the value is relative to the parent. Otherwise it is in world space.
            // Only one axis changes: SetX(5) on (1, 2, 3) gives (5, 2, 3).
            if (local)
            {
                // position and localPosition return copies, so the whole vector is rebuilt and
                // assigned back.
                transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z);
            }
            else
            {
                transform.position = new Vector3(value, transform.position.y, transform.position.z);
            }
        }

        /// <summary>
        /// Sets the y.
        /// </summary>
        /// <param name="transform">The transform.</param>
        /// <param name="value">The value.</param>
        /// <param name="local">if set to <c>true</c> [local].</param>
        public static void SetY(this Transform transform, float value, bool local = false)
        {
            // Same as SetX for the y axis: SetY(5) on (1, 2, 3) gives (1, 5, 3).
            if (local)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
            }
            else
            {
                transform.position = new Vector3(transform.position.x, value, transform.position.z);
            }
        }

        /// <summary>
        /// Sets the z.
        /// </summary>
        /// <param name="transform">The transform.</param>
        /// <param name="value">The value.</param>
        /// <param name="local">if set to <c>true</c> [local].</param>
        public static void SetZ(this Transform transform, float value, bool local = false)
        {
            // Same as SetX for the z axis: SetZ(5) on (1, 2, 3) gives (1, 2, 5).
            if (local)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, value);
            }
            else
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, value);
            }
        }

        /// <summary>
        /// Scales the x.
        /// </summary>
        /// <param name="transform">The transform.</param>
        /// <param name="value">The value.</param>
        public static void ScaleX(this Transform transform, float value)
        {
            // Sets rather than multiplies, always in local space: ScaleX(3) on (2, 2, 1) gives (3,
            // 2, 1).
            transform.localScale = new Vector3(value, transform.localScale.y, transform.localScale.z);
        }

        /// <summary>
        /// Scales the y.
        /// </summary>
        /// <param name="transform">The transform.</param>
        /// <param name="value">The value.</param>
        public static void ScaleY(this Transform transform, float value)
        {
            // Sets the y scale outright: ScaleY(3) on (2, 2, 1) gives (2, 3, 1).
            transform.localScale = new Vector3(transform.localScale.x, value, transform.localScale.z);
        }

        /// <summary>
        /// Scales the z.
        /// </summary>
        /// <param name="transform">The transform.</param>
        /// <param name="value">The value.</param>
        public static void ScaleZ(this Transform transform, float value)
        {
            // Sets the z scale outright: ScaleZ(3) on (2, 2, 1) gives (2, 2, 3).
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, value);
        }
    }
}
