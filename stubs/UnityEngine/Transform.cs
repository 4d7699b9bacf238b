// Stand-in for the Unity engine: vectors, math and transforms, in plain code.
using System;
using System.Collections.Generic;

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

    public static Vector3 zero => new Vector3(0f, 0f, 0f);
    public static Vector3 one => new Vector3(1f, 1f, 1f);
    public static Vector3 up => new Vector3(0f, 1f, 0f);
    public static Vector3 right => new Vector3(1f, 0f, 0f);
    public static Vector3 forward => new Vector3(0f, 0f, 1f);

    /// <summary>
    /// Any index other than 0 or 1 gives z, whereas Unity throws for an index outside 0 to 2.
    /// </summary>
    public float this[int index] => index == 0 ? x : index == 1 ? y : z;
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public void Normalize() => this = normalized;

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180f;

    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
    public static float Sin(float f) => MathF.Sin(f);
    public static float Sqrt(float f) => MathF.Sqrt(f);
}

// Position, Euler angles and scale relative to the parent. Euler angles apply z, then x, then y.
public class Transform : Component
{
    public Vector3 localPosition;
    public Vector3 localEulerAngles;
    public Vector3 localScale = Vector3.one;
    internal readonly List<Transform> children = new();
    Transform parentTransform;

    public Transform parent {
        get => parentTransform;
        set {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public Vector3 position {
        get => parent ? parent.TransformPoint(localPosition) : localPosition;
        set => localPosition = parent ? parent.InverseTransformPoint(value) : value;
    }

    public Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;
    public Vector3 forward => TransformDirection(Vector3.forward);
    public Vector3 right => TransformDirection(Vector3.right);
    public Vector3 up => TransformDirection(Vector3.up);

    public Vector3 TransformDirection(Vector3 direction)
    {
        direction = Rotated(direction);
        return parent ? parent.TransformDirection(direction) : direction;
    }

    public Vector3 TransformPoint(Vector3 point)
    {
        point = localPosition + Rotated(Vector3.Scale(localScale, point));
        return parent ? parent.TransformPoint(point) : point;
    }

    public Vector3 InverseTransformPoint(Vector3 point)
    {
        if (parent)
            point = parent.InverseTransformPoint(point);
        point = Turn(Turn(Turn(point - localPosition, 1, -localEulerAngles.y), 0, -localEulerAngles.x),
            2, -localEulerAngles.z);
        return new Vector3(point.x / localScale.x, point.y / localScale.y, point.z / localScale.z);
    }

    /// <summary>
    /// Adds the angles to the stored Euler angles rather than composing rotations as Unity does,
    /// and keeps them as summed: a pitch of -5 stays -5 where Unity's localEulerAngles would report
    /// 355.
    /// </summary>
    public void Rotate(Vector3 eulers) => localEulerAngles += eulers;
    public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

    Vector3 Rotated(Vector3 v) =>
        Turn(Turn(Turn(v, 2, localEulerAngles.z), 0, localEulerAngles.x), 1, localEulerAngles.y);

    // Turns v about one axis (0 x, 1 y, 2 z) by degrees; positive y turns forward to the right
    // and positive x pitches forward down.
    static Vector3 Turn(Vector3 v, int axis, float degrees)
    {
        float c = MathF.Cos(degrees * Mathf.Deg2Rad), s = MathF.Sin(degrees * Mathf.Deg2Rad);
        if (axis == 0)
            return new Vector3(v.x, v.y * c - v.z * s, v.y * s + v.z * c);
        if (axis == 1)
            return new Vector3(v.x * c + v.z * s, v.y, -v.x * s + v.z * c);
        return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
    }
}
