// Stand-in for the Unity.Mathematics package: the vector structs and math functions the code uses.
using System;
using UnityEngine;

namespace Unity.Mathematics
{
    /// <summary>
    /// Only a few members of each type are here: the real Unity.Mathematics vectors also carry
    /// arithmetic operators, comparisons and many more swizzles, which float2, float3 and float4
    /// lack in this stub.
    /// </summary>
    [Serializable]
    public struct float2
    {
        public float x, y;
        public float2(float x, float y) { this.x = x; this.y = y; }
    }

    [Serializable]
    public struct float3
    {
        public float x, y, z;
        public float3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static implicit operator Vector3(float3 v) => new Vector3(v.x, v.y, v.z);
    }

    [Serializable]
    public struct float4
    {
        public float x, y, z, w;
        public float4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public float2 xy
        {
            get => new float2(x, y);
            set { x = value.x; y = value.y; }
        }

        public float3 xyz
        {
            get => new float3(x, y, z);
            set { x = value.x; y = value.y; z = value.z; }
        }
    }

    [Serializable]
    public struct double3
    {
        public double x, y, z;
        public double3(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public static double3 operator *(double a, double3 b) => new double3(a * b.x, a * b.y, a * b.z);
        public static double3 operator *(double3 a, double b) => new double3(a.x * b, a.y * b, a.z * b);
        public static double3 operator /(double3 a, double b) => new double3(a.x / b, a.y / b, a.z / b);
        public static double3 operator +(double3 a, double3 b) => new double3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static double3 operator -(double3 a, double3 b) => new double3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    /// <summary>A 4x4 matrix stored as four columns.</summary>
    [Serializable]
    public struct float4x4
    {
        public float4 c0, c1, c2, c3;

        public static implicit operator float4x4(Matrix4x4 m) => new float4x4
        {
            c0 = new float4(m.m00, m.m10, m.m20, m.m30),
            c1 = new float4(m.m01, m.m11, m.m21, m.m31),
            c2 = new float4(m.m02, m.m12, m.m22, m.m32),
            c3 = new float4(m.m03, m.m13, m.m23, m.m33),
        };
    }

    public static class math
    {
        public const float PI = (float)Math.PI;
        public const double PI_DBL = Math.PI;

        public static float abs(float x) => Math.Abs(x);
        public static double abs(double x) => Math.Abs(x);
        public static float cos(float x) => (float)Math.Cos(x);
        public static double cos(double x) => Math.Cos(x);
        public static float sin(float x) => (float)Math.Sin(x);
        public static double sin(double x) => Math.Sin(x);
        public static double sqrt(double x) => Math.Sqrt(x);
        public static double atan2(double y, double x) => Math.Atan2(y, x);
        public static float max(float x, float y) => x > y ? x : y;
        public static double max(double x, double y) => x > y ? x : y;
        public static float min(float x, float y) => x < y ? x : y;
        public static double min(double x, double y) => x < y ? x : y;
        public static float pow(float x, float y) => (float)Math.Pow(x, y);
        public static float radians(float x) => x * (PI / 180f);
        public static double radians(double x) => x * (PI_DBL / 180.0);
        public static float saturate(float x) => x < 0f ? 0f : x > 1f ? 1f : x;
        public static double clamp(double x, double a, double b) => Math.Max(a, Math.Min(b, x));
        public static double dot(double3 x, double3 y) => x.x * y.x + x.y * y.y + x.z * y.z;
        public static float2 float2(float x, float y) => new float2(x, y);
        public static float3 float3(float x, float y, float z) => new float3(x, y, z);
        public static float4 float4(float3 xyz, float w) => new float4(xyz.x, xyz.y, xyz.z, w);
        public static double3 double3(double x, double y, double z) => new double3(x, y, z);

        public static float4 mul(float4x4 a, float4 b) => new float4(
            a.c0.x * b.x + a.c1.x * b.y + a.c2.x * b.z + a.c3.x * b.w,
            a.c0.y * b.x + a.c1.y * b.y + a.c2.y * b.z + a.c3.y * b.w,
            a.c0.z * b.x + a.c1.z * b.y + a.c2.z * b.z + a.c3.z * b.w,
            a.c0.w * b.x + a.c1.w * b.y + a.c2.w * b.z + a.c3.w * b.w);
    }
}
