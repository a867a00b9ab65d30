using System;
using System.Collections.Generic;
using Core.GameLogic.GameObjects;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Small math shared by the game: distances without square roots, directions between objects,
/// and Java-style millisecond timestamps (milliseconds since 1970-01-01 UTC).
/// </summary>
public static class MathHelper
{
    private static readonly DateTime JavaEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static DateTime ToDateTimeFromJavaMilliseconds(long milliseconds)
    {
        return JavaEpoch.AddMilliseconds(milliseconds);
    }

    public static long ToJavaScriptMilliseconds(DateTime time)
    {
        return (long)(time.ToUniversalTime() - JavaEpoch).TotalMilliseconds;
    }

    public static bool IsPointInsideDistance(Vector3 a, Vector3 b, float distance)
    {
        return (a - b).sqrMagnitude <= distance * distance;
    }

    public static bool IsPointOutsideDistance(Vector3 a, Vector3 b, float distance)
    {
        return !IsPointInsideDistance(a, b, distance);
    }

    /// <summary>The same test on the ground plane: height is left out.</summary>
    public static bool IsPointInsideDistance2D(Vector3 a, Vector3 b, float distance)
    {
        return IsPointInsideDistance(new Vector3(a.x, 0f, a.z), new Vector3(b.x, 0f, b.z), distance);
    }

    public static float Distance(Vector3 a, Vector3 b)
    {
        return Vector3.Distance(a, b);
    }

    public static float Half(float value)
    {
        return value / 2f;
    }

    public static bool IsZero(Vector3 value)
    {
        return value == Vector3.zero;
    }

    public static ulong Power(ulong value, int degree)
    {
        ulong result = 1;
        for (int i = 0; i < degree; i++)
        {
            result *= value;
        }

        return result;
    }

    /// <summary>The unit direction from the owner to the target; on the ground plane when <paramref name="horizontal"/>.</summary>
    public static Vector3 CalculateTargetFireDirection(IGameObject owner, IGameObject target, bool horizontal = false)
    {
        Vector3 direction = target.Position - owner.Position;
        if (horizontal)
        {
            direction.y = 0f;
        }

        return direction.normalized;
    }

    /// <summary>Turns a direction towards another by the share <paramref name="t"/> of the angle between them.</summary>
    public static Vector3 DirectionLerp(Vector3 from, Vector3 to, float t)
    {
        return Vector3.Slerp(from, to, Mathf.Clamp01(t));
    }

    /// <summary>Turns a direction about the vertical by a random angle within half the spread to either side.</summary>
    public static Vector3 SpreadHoriontal(Vector3 direction, float spreadAngle)
    {
        return Quaternion.AngleAxis(Random.Range(-spreadAngle, spreadAngle) / 2f, Vector3.up) * direction;
    }

    public static void Iterate(int count, Action<int> action)
    {
        for (int i = 0; i < count; i++)
        {
            action(i);
        }
    }

    public static void ForEach<T>(IEnumerable<T> items, Action<T> action)
    {
        foreach (T item in items)
        {
            action(item);
        }
    }
}
