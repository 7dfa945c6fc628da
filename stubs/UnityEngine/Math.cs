// A plain stand-in for the Unity engine's vector and rotation math, holding only what the scripts
// and the example call; System.Numerics does the rotations. Angles are in degrees, as in Unity.
using System;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public static Vector2 up => new(0, 1);

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 operator *(Vector2 v, float d) => new(v.x * d, v.y * d);
    public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
}

public struct Vector3
{
    public float x, y, z;
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 up => new(0, 1, 0);

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public Vector3 normalized
    {
        get
        {
            float length = MathF.Sqrt(x * x + y * y + z * z);
            return length > 1e-5f ? this * (1 / length) : new Vector3();
        }
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 v, float d) => new(v.x * d, v.y * d, v.z * d);
    internal static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
}

public struct Quaternion
{
    public float x, y, z, w;
    public static Quaternion identity => new(0, 0, 0, 1);
    N.Quaternion numerics => new(x, y, z, w);

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    static Quaternion From(N.Quaternion q) => new(q.X, q.Y, q.Z, q.W);

    /// <summary>Turns z degrees about z, then x about x, then y about y.</summary>
    public static Quaternion Euler(Vector3 euler) =>
        From(N.Quaternion.CreateFromYawPitchRoll(euler.y * MathF.PI / 180, euler.x * MathF.PI / 180, euler.z * MathF.PI / 180));

    /// <summary>Turns local z to forward and local y toward upwards.</summary>
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
        // a, b and c are the turned x, y and z axes, the rows of the rotation matrix.
        Vector3 c = forward.normalized, a = Vector3.Cross(upwards, c).normalized, b = Vector3.Cross(c, a);
        return From(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(a.x, a.y, a.z, 0, b.x, b.y, b.z, 0, c.x, c.y, c.z, 0, 0, 0, 0, 1)));
    }

    /// <summary>The angles that Euler turns back into this rotation, each in [0, 360).</summary>
    public Vector3 eulerAngles
    {
        get
        {
            static float Degrees(float radians) => (radians * 180 / MathF.PI % 360 + 360) % 360;
            return new(Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
                Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
                Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
        }
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.numerics * b.numerics);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var turned = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), q.numerics);
        return new(turned.X, turned.Y, turned.Z);
    }
}
