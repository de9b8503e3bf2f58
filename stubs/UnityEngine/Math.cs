// A stand-in for the Unity engine: vectors and rotations in Unity's axes (x right, y up, z forward, angles in degrees), Mathf and Random.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        /// <summary>
        /// Cross is internal here, so only this assembly can call it; Unity's Vector3.Cross is
        /// public.
        /// </summary>
        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public float sqrMagnitude => Dot(this, this);
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? new Vector3(x / magnitude, y / magnitude, z / magnitude) : zero;
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Turns about z, then x, then y, as Unity does.
        public static Quaternion Euler(Vector3 degrees) => Multiply(Multiply(Turn(Vector3.up, degrees.y), Turn(Vector3.right, degrees.x)), Turn(Vector3.forward, degrees.z));

        static Quaternion Turn(Vector3 axis, float degrees)
        {
            float sin = MathF.Sin(degrees * MathF.PI / 360);
            return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, MathF.Cos(degrees * MathF.PI / 360));
        }

        static Quaternion Multiply(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        // The rotation whose columns are right, up and forward, turned into a quaternion.
        public void SetLookRotation(Vector3 view, Vector3 up)
        {
            Vector3 f = view.normalized, r = Vector3.Cross(up, f).normalized, u = Vector3.Cross(f, r);
            w = MathF.Sqrt(MathF.Max(0, 1 + r.x + u.y + f.z)) / 2;
            x = MathF.CopySign(MathF.Sqrt(MathF.Max(0, 1 + r.x - u.y - f.z)) / 2, u.z - f.y);
            y = MathF.CopySign(MathF.Sqrt(MathF.Max(0, 1 - r.x + u.y - f.z)) / 2, f.x - r.z);
            z = MathF.CopySign(MathF.Sqrt(MathF.Max(0, 1 - r.x - u.y + f.z)) / 2, r.y - u.x);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var axis = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(axis, v) * 2;
            return v + t * q.w + Vector3.Cross(axis, t);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => MathF.Sin(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);

        // A double just under 1 rounds to 1f, so max can come.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }
}
