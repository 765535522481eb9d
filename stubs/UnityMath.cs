// Stand-in for the Unity engine's value types and statics (UnityEngine): only what the game's
// scripts, the example and the tests call. Not Unity; written from those callers.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new(0, 0);
        public static Vector2 one => new(1, 1);
        public static Vector2 up => new(0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public override bool Equals(object o) => o is Vector2 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new(0, 0, 0);
        public static Vector3 one => new(1, 1, 1);
        /// <summary>
        /// In this stub, any index other than 0 or 1 reads z and there is no setter; Unity's
        /// indexer throws for indexes outside 0 to 2.
        /// </summary>
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude < 1e-5f ? zero : this / magnitude;
        public void Normalize() => this = normalized;

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public Vector2 position, size;

        public Rect(Vector2 position, Vector2 size) { this.position = position; this.size = size; }

        public Vector2 center => position + size / 2;

        public bool Contains(Vector2 p) =>
            p.x >= position.x && p.y >= position.y && p.x < position.x + size.x && p.y < position.y + size.y;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator LayerMask(int value) => new() { value = value };
        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Abs(float v) => Math.Abs(v);
    }

    public static class Random
    {
        private static System.Random random = new();

        public static void InitState(int seed) => random = new System.Random(seed);
        /// <summary>
        /// In this stub, max is never returned because NextDouble stays below 1; Unity's float
        /// Range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * (float)random.NextDouble();
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;

        public static Vector2 insideUnitCircle
        {
            get
            {
                var angle = Range(0, 2 * MathF.PI);
                return new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * MathF.Sqrt(Range(0f, 1f));
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { None, Space }

    public static class Input
    {
        // Set by the host: the mouse in screen units and the keys held this frame.
        public static Vector3 mousePosition;
        public static readonly HashSet<KeyCode> keysHeld = new();

        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
    }

    public static class Debug
    {
        // The renderer's stand-in: the segments drawn in the current frame.
        public static readonly List<(Vector3 start, Vector3 end)> lines = new();

        public static void DrawLine(Vector3 start, Vector3 end) => lines.Add((start, end));
    }

    public class PropertyAttribute : Attribute { }

    public class SpaceAttribute : PropertyAttribute { }

    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) { this.type = type; }
    }
}
