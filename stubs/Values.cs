// Stand-in for the Unity engine: vectors, colours and the maths the scripts call.
using System;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 right => new Vector3(1f, 0f, 0f);

    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

    internal float this[int axis]
    {
        get => axis == 0 ? x : axis == 1 ? y : z;
        set
        {
            if (axis == 0) x = value;
            else if (axis == 1) y = value;
            else z = value;
        }
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    /// <summary>The angle between two directions in degrees; 0 where either is zero.</summary>
    public static float Angle(Vector3 from, Vector3 to)
    {
        float lengths = from.magnitude * to.magnitude;
        if (lengths == 0f)
            return 0f;
        float cosine = Math.Clamp((from.x * to.x + from.y * to.y + from.z * to.z) / lengths, -1f, 1f);
        return MathF.Acos(cosine) * 180f / MathF.PI;
    }
}

public struct Color
{
    public float r, g, b, a;
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

    public static float Round(float f) => MathF.Round(f);

    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
}

public static class Random
{
    /// <summary>From min up to but not including max; min where max is not above it.</summary>
    public static int Range(int min, int max) => max <= min ? min : System.Random.Shared.Next(min, max);
}
