using System.Collections;
using UnityEngine;

/// <summary>
/// Waits that go by real time, so they keep running while the game's time scale is paused or
/// slowed.
/// </summary>
public static class CoroutineUtilities
{
    public static IEnumerator WaitForRealTime(float seconds)
    {
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end)
        {
            yield return null;
        }
    }

    public static IEnumerator WaitForUnscaledTime(float seconds)
    {
        float end = Time.unscaledTime + seconds;
        while (Time.unscaledTime < end)
        {
            yield return null;
        }
    }
}
