using Assets.Scripts.UI.Effects;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    /// <summary>
    /// Battle panel shown while the connection to the match is lost.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class UIWaitingPanel : MonoBehaviour
    {
        [SerializeField] private float fadeTime = 0.3f;

        /// <summary>
        /// Shows the panel, fading it in when animated, otherwise at once.
        /// </summary>
        public void Show(bool animated)
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            gameObject.SetActive(true);
            StopAllCoroutines();

            if (animated)
            {
                StartCoroutine(UIEffects.LerpAlpha(canvasGroup, 0f, 1f, fadeTime));
            }
            else
            {
                canvasGroup.alpha = 1f;
            }
        }

        public void Hide()
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
        }
    }
}
