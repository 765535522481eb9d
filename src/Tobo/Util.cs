/*
 * Small helpers for vector directions, distances and swizzles, a handle for one position
 * coordinate, linear remapping and two easing curves, plus an inspector marker. The handle's z
 * setter reads the whole position, changes z and assigns it back, because Vector3 is a struct and
 * a changed copy would be lost.
 */
using UnityEngine;

namespace Tobo.Util
{
    public static class VectorExtensions
    {
        /// <summary>
        /// DirNN gives the raw difference and Dir normalizes it, so two equal points give the zero
        /// vector.
        /// </summary>
        public static Vector3 Dir(this Vector3 from, Vector3 to) => from.DirNN(to).normalized;
        public static Vector3 DirNN(this Vector3 from, Vector3 to) => to - from;
        public static float Dist(this Vector3 from, Vector3 to) => Vector3.Distance(from, to);
        /// <summary>
        /// For example, (2, 3) becomes (2, 0, 3).
        /// </summary>
        public static Vector3 XYToXZ(this Vector2 v) => new(v.x, 0, v.y);
        public static Vector2 WithX(this Vector2 v, float x) => new(x, v.y);
    }

    // A handle on a transform's position whose z is written back to the transform.
    public class PositionHandle
    {
        private readonly Transform transform;
        private readonly bool local;

        public PositionHandle(Transform transform, bool local)
        {
            this.transform = transform;
            this.local = local;
        }

        public float z
        {
            get => local ? transform.localPosition.z : transform.position.z;
            set
            {
                var p = local ? transform.localPosition : transform.position;
                p.z = value;
                if (local) transform.localPosition = p;
                else transform.position = p;
            }
        }
    }

    public static class TransformExtensions
    {
        public static PositionHandle PositionMut(this Transform transform) => new(transform, false);
        public static PositionHandle LocalPositionMut(this Transform transform) => new(transform, true);
    }

    public static class Remap
    {
        /// <summary>
        /// For example, 5 mapped from 0..10 to 100..200 gives 100 + 0.5 * 100 = 150. Nothing is
        /// clamped, so a value outside the first range lands outside the second.
        /// </summary>
        public static float Float(float value, float fromMin, float fromMax, float toMin, float toMax) =>
            toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
    }

    public static class Ease
    {
        public static float SmoothStep2(float t) => t * t * (3 - 2 * t);
        /// <summary>
        /// Both curves map 0 to 0 and 1 to 1. At 0.5, SmoothStep2 gives 0.5 and SmoothStop4 gives 1
        /// - 0.0625 = 0.9375.
        /// </summary>
        public static float SmoothStop4(float t) => 1 - (1 - t) * (1 - t) * (1 - t) * (1 - t);
    }
}

namespace Tobo.Attributes
{
    public class ReadOnlyAttribute : PropertyAttribute { }
}
