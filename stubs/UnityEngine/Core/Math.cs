// Stand-in for Unity's math types (no Unity here): Vector2, Vector3, Quaternion, Color, Color32, Mathf, Random.
using System;
using System.Globalization;
#pragma warning disable CS0660, CS0661 // == without Equals, as the scripts need only ==

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => Vector3.Lerp(a, b, t);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static Vector2 operator *(float d, Vector2 a) => a * d;
    public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
    public static bool operator ==(Vector2 a, Vector2 b) => (Vector3)a == (Vector3)b;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    /// <summary>
    /// This prints three components with a trailing z of 0.00, as in "(1.00, 2.00, 0.00)", whereas
    /// Unity's Vector2 prints only x and y.
    /// </summary>
    public override string ToString() => ((Vector3)this).ToString();
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new(0, 0);
    public static Vector3 one => new(1, 1, 1);
    public static Vector3 right => new(1, 0);
    public static Vector3 up => new(0, 1);
    public static Vector3 forward => new(0, 0, 1);
    public Vector3 normalized => Dot(this, this) > 1E-10f ? this / MathF.Sqrt(Dot(this, this)) : zero;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => Dot(a - b, a - b) < 9.99999944E-11f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new(0, 0, 0, 1);
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
    // Unity's order: z, then x, then y.
    public static Quaternion Euler(float x, float y, float z)
    {
        float h = Mathf.Deg2Rad / 2;
        return new Quaternion(0, MathF.Sin(y * h), 0, MathF.Cos(y * h)) * new Quaternion(MathF.Sin(x * h), 0, 0, MathF.Cos(x * h))
            * new Quaternion(0, 0, MathF.Sin(z * h), MathF.Cos(z * h));
    }

    public Vector3 eulerAngles
    {
        get
        {
            float sx = Mathf.Clamp(2 * (w * x - y * z), -1, 1), gimbal = MathF.Abs(sx) < 0.99999f ? 1 : 0;
            float ey = gimbal == 1 ? MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)) : MathF.Atan2(2 * (w * y - x * z), 1 - 2 * (y * y + z * z));
            return new(Deg(MathF.Asin(sx)), Deg(ey), gimbal * Deg(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
        }
    }
    static float Deg(float rad) { float d = rad * Mathf.Rad2Deg % 360; return d < 0 ? d + 360 : d + 0f; }

    static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        float s = Dot(a, b) < 0 ? -1 : 1; // the short way round
        t = Mathf.Clamp01(t);
        var r = new Quaternion(a.x + (s * b.x - a.x) * t, a.y + (s * b.y - a.y) * t, a.z + (s * b.z - a.z) * t, a.w + (s * b.w - a.w) * t);
        float n = MathF.Sqrt(Dot(r, r));
        return new(r.x / n, r.y / n, r.z / n, r.w / n);
    }
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var u = new Vector3(q.x, q.y, q.z);
        var t = 2 * Vector3.Cross(u, v);
        return v + q.w * t + Vector3.Cross(u, t);
    }
    public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
    public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new(1, 1, 1);
    public static Color red => new(1, 0, 0);
    public static Color green => new(0, 1, 0);
    public static Color Lerp(Color a, Color b, float t)
    {
        t = Mathf.Clamp01(t);
        return new(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
}

public struct Color32
{
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static implicit operator Color(Color32 c) => new(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    public static implicit operator Color32(Color c) => new(B(c.r), B(c.g), B(c.b), B(c.a));
    static byte B(float f) => (byte)MathF.Round(Mathf.Clamp01(f) * 255);
    public static Color32 Lerp(Color32 a, Color32 b, float t)
    {
        t = Mathf.Clamp01(t);
        return new((byte)(a.r + (b.r - a.r) * t), (byte)(a.g + (b.g - a.g) * t), (byte)(a.b + (b.b - a.b) * t), (byte)(a.a + (b.a - a.a) * t));
    }
}

public static class Mathf
{
    public const float PI = MathF.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
    public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static float Clamp01(float value) => Clamp(value, 0, 1);
    public static float Floor(float f) => MathF.Floor(f);
    public static float Ceil(float f) => MathF.Ceiling(f);
    public static float Abs(float f) => MathF.Abs(f);
    public static bool Approximately(float a, float b) => MathF.Abs(b - a) < MathF.Max(1E-06f * MathF.Max(MathF.Abs(a), MathF.Abs(b)), 1.1E-44f);
    public static float Min(float a, float b) => MathF.Min(a, b);
    public static float Max(float a, float b) => MathF.Max(a, b);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
}

public static class Random
{
    static readonly System.Random rng = new();
    public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * (rng.Next(0x1000001) / (float)0x1000000);
}
