// Stand-in for the Unity engine: Time, the clock that the frame loop advances.
namespace UnityEngine
{
    public class Time
    {
        private static bool inFixedStep;
        private static float scaledDelta;

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        public static float time { get; private set; }

        public static float fixedTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        /// <summary>
        /// Unity reads a real clock that moves within a frame, but here this is the unscaled frame
        /// time and stands still between Advance calls.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        internal static float levelLoadTime;

        public static int frameCount { get; private set; }

        /// <summary>The frame's scaled length; inside FixedUpdate, the fixed step, as in the engine.</summary>
        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : scaledDelta; }
        }

        /// <summary>
        /// Unity smooths this over several frames, but here it is the last scaled delta unchanged.
        /// </summary>
        public static float smoothDeltaTime
        {
            get { return scaledDelta; }
        }

        internal static void Advance(float frameDuration)
        {
            frameCount++;
            unscaledDeltaTime = frameDuration;
            unscaledTime += frameDuration;
            scaledDelta = Mathf.Min(frameDuration, maximumDeltaTime) * timeScale;
            time += scaledDelta;
        }

        internal static bool NextFixedStep()
        {
            if (timeScale <= 0f || fixedTime + fixedDeltaTime > time)
            {
                return false;
            }

            fixedTime += fixedDeltaTime;
            inFixedStep = true;
            return true;
        }

        internal static void EndFixedSteps()
        {
            inFixedStep = false;
        }

        internal static void Reset()
        {
            time = fixedTime = unscaledTime = unscaledDeltaTime = scaledDelta = levelLoadTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            inFixedStep = false;
        }
    }
}
