// Stand-in for Unity Ads (UnityEngine.Advertisements): rewarded video ads; with no ad network here no ad is ever ready, unless a test says what the next one answers.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static ShowResult? nextAnswer;

        /// <summary>
        /// For tests only: an ad is ready, and showing it answers <paramref name="result"/>. Without
        /// this call no ad is ever ready.
        /// </summary>
        public static void AnswerNextShow(ShowResult result)
        {
            nextAnswer = result;
        }

        public static bool IsReady(string placementId)
        {
            return nextAnswer.HasValue;
        }

        /// <summary>Answers through the options' callback on the next frame.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = nextAnswer ?? ShowResult.Failed;
            nextAnswer = null;
            EngineLoop.NextFrame(() => showOptions?.resultCallback?.Invoke(result));
        }
    }
}
