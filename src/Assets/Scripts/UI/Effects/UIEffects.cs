using System;
using System.Collections;
using Assets.Scripts.UI.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Effects
{
    /// <summary>
    /// Alpha fades for canvas groups and graphics, run as coroutines by the caller. Each fade
    /// lerps from the start to the end value over the given seconds, sets the end value exactly
    /// and then calls the optional callback.
    /// </summary>
    public static class UIEffects
    {
        public static IEnumerator LerpAlpha(CanvasGroup canvasGroup, float startAlpha, float endAlpha, float time, Action callbackOnDone = null)
        {
            return Lerp(startAlpha, endAlpha, time, alpha => canvasGroup.alpha = alpha, callbackOnDone);
        }

        public static IEnumerator LerpAlpha(Graphic graphic, float startAlpha, float endAlpha, float time, Action callbackOnDone = null)
        {
            return Lerp(startAlpha, endAlpha, time, graphic.SetAlpha, callbackOnDone);
        }

        /// <summary>
        /// Fades the graphic in from its current alpha.
        /// </summary>
        public static IEnumerator Show(Graphic graphic, float time)
        {
            return LerpAlpha(graphic, graphic.color.a, 1f, time);
        }

        /// <summary>
        /// Fades the graphic out from its current alpha.
        /// </summary>
        public static IEnumerator Hide(Graphic graphic, float time)
        {
            return LerpAlpha(graphic, graphic.color.a, 0f, time);
        }

        private static IEnumerator Lerp(float from, float to, float time, Action<float> setValue, Action callbackOnDone)
        {
            var elapsed = 0f;
            setValue(from);

            while (elapsed < time)
            {
                yield return null;
                elapsed += Time.deltaTime;
                setValue(Mathf.Lerp(from, to, elapsed / time));
            }

            setValue(to);
            callbackOnDone?.Invoke();
        }
    }
}
