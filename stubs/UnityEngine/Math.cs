// Stands in for the Unity engine, which these machines lack: the vector, rotation, colour and random
// number types that the game's scripts use.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 down => new Vector3(0, -1);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 offset = target - current;
            float distance = offset.magnitude;
            return distance <= maxDistanceDelta ? target : current + offset * (maxDistanceDelta / distance);
        }

        /// <summary>
        /// Only x and y are printed, unlike Unity, whose Vector3 also prints z.
        /// </summary>
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>The shortest rotation that turns the direction of from into that of to.</summary>
        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 axis = Vector3.Cross(from, to);
            float w = from.magnitude * to.magnitude + from.x * to.x + from.y * to.y + from.z * to.z;
            if (w < 1e-6f)
            {
                // Opposite directions: half a turn about z, the axis of the 2D plane.
                return new Quaternion(0, 0, 1, 0);
            }
            float length = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z + w * w);
            return new Quaternion(axis.x / length, axis.y / length, axis.z / length, w / length);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);

        /// <summary>
        /// Math.Clamp throws when min is greater than max, unlike Unity's Mathf.Clamp, which does
        /// not throw.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static int seed
        {
            set { _random = new System.Random(value); }
        }

        /// <summary>The top is excluded.</summary>
        public static int Range(int min, int max) => _random.Next(min, max);

        /// <summary>
        /// The top is never returned, since NextDouble stays below 1, unlike Unity, whose float
        /// Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    public class Gradient
    {
        /// <summary>Keys in order of time, from 0 to 1.</summary>
        public GradientColorKey[] colorKeys { get; set; }

        /// <summary>Blends the two keys around time, clamped to 0..1.</summary>
        public Color Evaluate(float time)
        {
            time = Mathf.Clamp(time, 0, 1);
            GradientColorKey before = colorKeys[0];
            foreach (GradientColorKey key in colorKeys)
            {
                if (key.time >= time)
                {
                    float f = key.time > before.time ? (time - before.time) / (key.time - before.time) : 1;
                    return new Color(before.color.r + (key.color.r - before.color.r) * f, before.color.g + (key.color.g - before.color.g) * f,
                        before.color.b + (key.color.b - before.color.b) * f, before.color.a + (key.color.a - before.color.a) * f);
                }
                before = key;
            }
            return before.color;
        }
    }
}
