/*
 * Fades a CanvasGroup's alpha from beginAlpha to endAlpha over tweenDuration seconds in a
 * coroutine, and adds a CanvasGroup on first use if the object has none. A fade starts when the
 * object is enabled and whenever Tween is called. With isLoop set, each finished pass starts the
 * reverse pass, and Update restarts a loop when no pass is marked as running. StopTween snaps
 * alpha back to beginAlpha and blocks those restarts until ResumeTween is called.
 */
using UnityEngine;
using System.Collections;
using JetBrains.Annotations;

namespace UI.UGUI
{
    [AddComponentMenu("Tweeners/Tween Alpha")]
    public class AlphaTweenerReplace: MonoBehaviour
    {
        [SerializeField] private float beginAlpha = 1f;
        [SerializeField] private float endAlpha = 0.9f;
        [SerializeField] private float tweenDuration = 0.5f;
        [SerializeField] private bool isLoop = false;
        
        private CanvasGroup canvasGroup;
        private bool isPlayedNow;
        /// <summary>
        /// Only Update reads this flag, so it halts loop restarts but does not stop Tween or
        /// OnEnable from starting a pass.
        /// </summary>
        private bool tweenStopped;
        private bool inited;
        
        public void RestoreStartParameters()
        {
            if (!inited) Init();
                
            canvasGroup.alpha = beginAlpha;
        }
        
        public void SetParameters(float duration, float begin, float end, bool loop = false)
        {
            tweenDuration = duration;
            beginAlpha = begin;
            endAlpha = end;
            isLoop = loop;
        }
        
        public void Tween()
        {
            if (!inited) Init();
            
            StartTween();
        }
        
        public void StopTween()
        {
            if (!inited) Init();
            
            StopAllCoroutines();
            isPlayedNow = false;
            canvasGroup.alpha = beginAlpha;
            tweenStopped = true;
        }

        public void ResumeTween()
        {
            tweenStopped = false;
        }

        private void Init()
        {
            canvasGroup = gameObject.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            
            inited = true;
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            if (!inited) Init();
            
            StartTween();
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            StopAllCoroutines();
        }

        [UsedImplicitly]
        private void Update()
        {
            if (tweenStopped) return;

            if (isLoop && !isPlayedNow)
            {
                StartTween();
            }
        }

        private void StartTween()
        {
            TweenAlpha();
        }

        private void TweenAlpha(bool isReverse = false)
        {
            // A coroutine cannot run on an inactive object, so the fade is skipped and alpha jumps
            // straight to endAlpha, even for a reverse pass.
            if (!gameObject.activeSelf)
            {
                canvasGroup.alpha = endAlpha;
                return;
            }

            StartCoroutine(Tween(isReverse));
        }

        private IEnumerator Tween(bool isReverse)
        {
            if (!inited) Init();
            
            isPlayedNow = true;

            // A zero or negative duration cannot be spread over frames below, so alpha is set to
            // endAlpha at once, even for a reverse pass.
            if (tweenDuration <= 0f)
            {
                canvasGroup.alpha = endAlpha;
                
                isPlayedNow = false;
                yield break;
            }

            var time = 0f;
            while (time < 1f)
            {
                canvasGroup.alpha = Mathf.Lerp(isReverse ? endAlpha : beginAlpha, isReverse ? beginAlpha : endAlpha, time);

                yield return null; // пропускаем кадр!

                // time is the fraction of the pass already done: with a duration of 0.5 and 0.02 s
                // frames it grows by 0.04 per frame and reaches 1 after about 25 frames.
                time += Time.deltaTime / tweenDuration;
            }

            canvasGroup.alpha = isReverse ? beginAlpha : endAlpha; // на всякий случай, принудительно ставим нужную прозрачность

            // isPlayedNow stays true here, so Update does not start a second, overlapping pass.
            if (isLoop)
            {
                TweenAlpha(!isReverse);
                yield break;
            }

            isPlayedNow = false;
        }
    }
}
