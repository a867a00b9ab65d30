/*
 * Fades a hint in through its CanvasGroup, keeps it visible for showingDuration seconds, then
 * fades it back out. Show resets and activates the object and starts the fade-in coroutine. When
 * that fade ends, OnFinishedTween schedules a delayed reverse fade. The isFinished flag lets only
 * the fade-in call OnFinishedTween, and disabling the object stops any running coroutine.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// ヒント表示用オブジェクトのスクリプト。
    /// </summary>
    public class UIHint : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private float transitionDuration = 0.2f;

        [SerializeField]
        private float showingDuration = 2;

        private bool isFinished;
        private float beginAlpha;
        private float endAlpha = 1f;

        [UsedImplicitly]
        private void Awake()
        {
            ResetState();
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            ResetState();
            isFinished = true;
        }

        /// <summary>
        /// ヒントの表示を行う。
        /// </summary>
        public void Show()
        {
            ResetState();
            
            // This must come after ResetState, because deactivating the object there triggers
            // OnDisable, which sets isFinished to true.
            isFinished = false;
            gameObject.SetActive(true);
            TweenAlpha(false);
        }

        private void OnFinishedTween()
        {
            isFinished = true;
            StopAllCoroutines();

            if (canvasGroup.alpha > 0)
            {
                StartCoroutine(FadeWithDelay(showingDuration));
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 初期状態にリセットする。
        /// </summary>
        private void ResetState()
        {
            StopAllCoroutines();
            
            canvasGroup.alpha = 0;
            gameObject.SetActive(false);
        }

        private IEnumerator FadeWithDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            TweenAlpha(true);
        }

        private void TweenAlpha(bool isReverse)
        {
            // Coroutines can't start on an inactive object, so if a parent is inactive no fade
            // runs and alpha stays 0.
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                StartCoroutine(FadeTo(canvasGroup, isReverse));
            }
        }

        private IEnumerator FadeTo(CanvasGroup canvasGroup, bool isReverse)
        {
            var t = 0f;

            while (t < 1)
            {
                var a = Mathf.Lerp(isReverse ? endAlpha : beginAlpha, isReverse ? beginAlpha : endAlpha, t);
                canvasGroup.alpha = a;
                yield return null;
                // With transitionDuration 0.2 and frames of 0.05 s, t goes 0, 0.25, 0.5, 0.75, 1,
                // so four interpolated frames come before the exact final alpha.
                t += Time.deltaTime / transitionDuration;
            }
            canvasGroup.alpha = isReverse ? beginAlpha : endAlpha;
            
            if (!isFinished)
            {
                OnFinishedTween();
            }
        }
    }
}
