// Stand-in for the Unity engine: the player loop. Not Unity's API; the start and the tests run frames through it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<Action> nextFrame = new List<Action>();

        /// <summary>The unscaled length of one frame, in seconds.</summary>
        public static float FrameDuration = 1f / 30f;

        /// <summary>Runs <paramref name="action"/> at the start of the next frame, before the Updates.</summary>
        public static void NextFrame(Action action)
        {
            nextFrame.Add(action);
        }

        /// <summary>Keeps <paramref name="prefab"/> as the engine keeps a prefab asset: never awake, never found, only copied.</summary>
        public static GameObject MarkAsPrefab(GameObject prefab)
        {
            prefab.isPrefab = true;
            return prefab;
        }

        /// <summary>Runs frames until <paramref name="count"/> have run or the player quits; <paramref name="afterFrame"/> gets each frame's number, from 1, when it has run.</summary>
        public static void RunFrames(int count, Action<int> afterFrame = null)
        {
            for (int i = 0; i < count && !Application.QuitRequested; i++)
            {
                RunFrame();
                afterFrame?.Invoke(i + 1);
            }
        }

        public static void RunFrame()
        {
            Time.Advance(FrameDuration);

            Action[] due = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action action in due)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            foreach (MonoBehaviour behaviour in Live())
            {
                if (!behaviour.started && behaviour.live)
                {
                    behaviour.started = true;
                    Engine.Call(behaviour, "Start");
                }
            }

            while (Time.NextFixedStep())
            {
                Broadcast("FixedUpdate");
                Physics.SendTriggerMessages();
                Engine.ResumeCoroutines(c => c.Waiting is WaitForFixedUpdate && c.WaitingSinceFrame < Time.frameCount);
            }

            Time.EndFixedSteps();
            Broadcast("Update");
            Engine.ResumeCoroutines(Engine.DueAfterUpdate);
            Engine.RunInvokes();
            Broadcast("LateUpdate");
            Engine.ResumeCoroutines(c => c.Waiting is WaitForEndOfFrame);
            Engine.RunDestroyQueue();
        }

        /// <summary>Sends a message to every started, enabled behaviour of every active object (the engine's own loop, also OnApplicationPause and the like).</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in Live())
            {
                if (behaviour.started && behaviour.live)
                {
                    Engine.Call(behaviour, message, args);
                }
            }
        }

        private static MonoBehaviour[] Live()
        {
            return Engine.behaviours.Where(b => b.live).ToArray();
        }

        /// <summary>Destroys every object and forgets every queue, coroutine, scene and clock: a new, empty world (for tests).</summary>
        public static void Reset()
        {
            Engine.Reset();
            nextFrame.Clear();
            Time.Reset();
            SceneManager.Reset();
            Networking.NetworkLoopback.Reset();
            Application.QuitRequested = false;
        }
    }
}
