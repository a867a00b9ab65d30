// Stand-in for the Unity engine: the player loop. Not Unity's API; the start and the tests run frames through it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<Action> nextFrame = new List<Action>();

        /// <summary>The scaled length of one frame, in seconds.</summary>
        public static float FrameDuration = 1f / 30f;

        /// <summary>Runs <paramref name="action"/> at the start of the next frame, before the Updates.</summary>
        public static void NextFrame(Action action)
        {
            nextFrame.Add(action);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        public static void RunFrame()
        {
            Action[] due = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action action in due)
            {
                action();
            }
        }
    }
}
