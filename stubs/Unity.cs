/*
 * Stand-in for the few UnityEngine types the mod calls: Vector2, Rect and Mathf.Approximately.
 */
namespace UnityEngine;

using System;

public struct Vector2
{
}

public struct Rect(float x, float y, float width, float height)
{
    public float width = width;
    public float height = height;
}

public static class Mathf
{
    /// <summary>True when the two values differ by no more than float rounding.</summary>
    public static bool Approximately(float a, float b) => Math.Abs(a - b) < 1E-06f * Math.Max(1f, Math.Max(Math.Abs(a), Math.Abs(b)));
}
