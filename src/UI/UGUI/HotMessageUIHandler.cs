/*
 * Shows one chat message as a popup. Show truncates the text, sets the sender name, activates the
 * object and fades the canvas group from beginAlpha to endAlpha. When that fade ends with alpha
 * above zero, OnFinishedTween waits two seconds and fades back; the _isFinished flag keeps the
 * reverse fade from calling back again. Awake and OnDisable reset the popup to hidden with zero
 * alpha and no running coroutines.
 */
using System.Collections;
using Assets.Scripts.UI.Extensions;
using Core;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace UI.UGUI
{
    public class HotMessageUIHandler : MonoBehaviour
    {
        [UsedImplicitly]
        void Awake()
        {
            ResetState();
        }

        [UsedImplicitly]
        void OnDisable()
        {
            ResetState();
            // Set after ResetState so a fade stopped by disabling does not trigger
            // OnFinishedTween.
            _isFinished = true;
        }

        public int maxCount = 10;

        [SerializeField]
        private Text text;

        [SerializeField]
        private Text name;

        [Header("Alpha tween parameters")]

        [SerializeField]
        private float beginAlpha;

        [SerializeField]
        private float endAlpha;

        [SerializeField]
        private float tweenDuration;

        [SerializeField]
        private CanvasGroup canvasGroup;

        private bool _isFinished;

        public void Show(PhotonChatCtrl.Message msg)
        {
            if (string.IsNullOrEmpty(msg.censoredMessage))
            {
                return;
            }

            switch (msg.type)
            {
                case PhotonChatCtrl.Message.Type.Text:
                    {
                        // Texts longer than maxCount are cut and get "..": with maxCount 10, a
                        // 14-character message shows its first 10 characters plus "..". Other
                        // message types leave the previous text in place.
                        text.text = msg.censoredMessage.Length <= maxCount ? msg.censoredMessage : msg.censoredMessage.Substring(0, maxCount) + "..";
                        break;
                    }
                case PhotonChatCtrl.Message.Type.PersonalizedMessage:
                    {
                        var pMsg = new PhotonChatCtrl.PersonalizedMessage(msg.censoredMessage, msg.uncensoredMessage);
                        text.text = pMsg.text.Length <= maxCount ? pMsg.text : pMsg.text.Substring(0, maxCount) + "..";
                        break;
                    }
            }

            // Stops any fade in progress and hides the object before showing it again, so a new
            // message restarts the fade from the beginning.
            ResetState();
            _isFinished = false;
            name.text = msg.userName;
            gameObject.SetActive(true);
            TweenAlpha();
        }

        private void OnFinishedTween()
        {
            // Set before any further fade starts, so the reverse fade's completion does not call
            // back here.
            _isFinished = true;
            StopAllCoroutines();
            if (canvasGroup.alpha > 0f)
            {
                StartCoroutine(FadeWithDelay(2f));
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void ResetState()
        {
            StopAllCoroutines();
            canvasGroup.alpha = 0f;
            gameObject.SetActive(false);
        }

        private IEnumerator FadeWithDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            TweenAlpha(true);
        }

        private void TweenAlpha(bool isReverse = false)
        {
            // Coroutines cannot run on an inactive object, so the call returns without fading.
            if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
            {
                return;
            }

            StartCoroutine(FadeTo(canvasGroup, isReverse));
        }

        /// <summary>
        /// t grows by deltaTime / tweenDuration each frame, so the fade lasts about tweenDuration
        /// seconds; for example, 0.5 s at 60 fps takes about 30 frames. A zero duration makes t
        /// infinite after the first frame. After the loop, alpha is set exactly to the target.
        /// </summary>
        private IEnumerator FadeTo(CanvasGroup canvasGroup, bool isReverse)
        {
            var t = 0f;
            while (t < 1f)
            {
                var newAlpha = Mathf.Lerp(
                    isReverse ? endAlpha : beginAlpha,
                    isReverse ? beginAlpha : endAlpha,
                    t
                );

                canvasGroup.alpha = newAlpha;

                yield return null;

                t += Time.deltaTime / tweenDuration;
            }

            canvasGroup.alpha = isReverse ? beginAlpha : endAlpha;

            if (!_isFinished)
            {
                this.OnFinishedTween();
            }
        }
    }
}
