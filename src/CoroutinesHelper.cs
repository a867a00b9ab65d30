using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour, on one hidden runner object that lives
/// across scene loads and is made on first use.
/// </summary>
public static class CoroutinesHelper
{
    private class CoroutinesRunner : MonoBehaviour
    {
    }

    private static CoroutinesRunner runner;

    private static CoroutinesRunner Runner
    {
        get
        {
            if (runner == null)
            {
                var runnerObject = new GameObject("CoroutinesHelper");
                Object.DontDestroyOnLoad(runnerObject);
                runner = runnerObject.AddComponent<CoroutinesRunner>();
            }
            return runner;
        }
    }

    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        return Runner.StartCoroutine(routine);
    }

    public static void StopCoroutine(Coroutine coroutine)
    {
        if (coroutine != null && runner != null)
            runner.StopCoroutine(coroutine);
    }
}
