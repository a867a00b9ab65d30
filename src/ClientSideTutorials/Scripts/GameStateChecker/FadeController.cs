using System;
using System.Collections;
using Assets.Scripts.UI.Effects;
using UnityEngine;
using UnityEngine.UI;

namespace ClientSideTutorials.Scripts.GameStateChecker
{
    /// <summary>
    /// Fader on the root of the overlay UI: switches the root canvas and the background images, and
    /// fades the overlay's canvas group out before a callback runs.
    /// </summary>
    public class FadeController : MonoBehaviour
    {
        [SerializeField] private Canvas rootCanvas;
        [SerializeField] private Image[] backgroundImages;
        [SerializeField] private CanvasGroup fadeCanvasGroup;
        [SerializeField] private float fadeTime = 0.5f;

        private Coroutine fadeCoroutine;

        public bool RootCanvasEnabled
        {
            get { return rootCanvas.enabled; }
            set { rootCanvas.enabled = value; }
        }

        public void ShowBackgroundImages(bool show)
        {
            foreach (var image in backgroundImages)
            {
                image.enabled = show;
            }
        }

        /// <summary>
        /// Fades the canvas group out from its current alpha, then calls onFaded. A fade already
        /// running is replaced.
        /// </summary>
        public void StartFade(Action onFaded)
        {
            StopFade();
            fadeCoroutine = StartCoroutine(Fade(onFaded));
        }

        /// <summary>
        /// Cancels a running fade, without its callback, and shows the canvas group fully again.
        /// </summary>
        public void StopFade()
        {
            if (fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
                fadeCoroutine = null;
            }

            fadeCanvasGroup.alpha = 1f;
        }

        private IEnumerator Fade(Action onFaded)
        {
            yield return UIEffects.LerpAlpha(fadeCanvasGroup, fadeCanvasGroup.alpha, 0f, fadeTime);
            fadeCoroutine = null;
            onFaded?.Invoke();
        }
    }
}
