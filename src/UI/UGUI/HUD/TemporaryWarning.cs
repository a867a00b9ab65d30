/*
 * Shows a warning object fully opaque for showingTime seconds after Show, then fades its
 * CanvasGroup alpha down to zero over hideTime seconds and deactivates it. Awake caches the
 * CanvasGroup and starts the object hidden. Update drives the fade from the time stamp taken in
 * Show, so calling Show again restarts the whole cycle at full opacity.
 */
namespace UI.UGUI.HUD
{
    using UnityEngine;

    public class TemporaryWarning : MonoBehaviour
    {
        public float showingTime = 3f;
        public float hideTime = 1f;

        private CanvasGroup canvasGroup;
        private bool showing;
        private float _startTime;

        public void Show()
        {
            // Returns when a parent is inactive in the hierarchy, since activating this object
            // alone would not make the warning visible.
            if (transform.parent != null && !transform.parent.gameObject.activeInHierarchy)
            {
                return;
            }

            showing = true;
            _startTime = Time.time;
            gameObject.SetActive(true);
            canvasGroup.alpha = 1f;
        }

        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1f;
            gameObject.SetActive(false);
        }

        private void Update()
        {
            if (!showing)
            {
                return;
            }

            var deltaTime = Time.time - _startTime;

            if (deltaTime >= showingTime + hideTime)
            {
                showing = false;
                gameObject.SetActive(false);
            }
            else if (deltaTime >= showingTime)
            {
                // The fade is linear. With the defaults 3 and 1, at 3.5 s alpha is 1 - 0.5 / 1 =
                // 0.5.
                canvasGroup.alpha = 1f - (deltaTime - showingTime) / hideTime;
            }
        }
    }
}
