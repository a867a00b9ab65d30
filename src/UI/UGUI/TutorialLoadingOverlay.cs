/*
 * Mirrors TutorialManager's loading-overlay flag on the content object. Awake subscribes and
 * applies the current value at once, and OnDestroy unsubscribes.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace UI.UGUI
{
    public class TutorialLoadingOverlay : MonoBehaviour
    {
        [SerializeField]
        private GameObject content;

        [UsedImplicitly]
        protected void Awake()
        {
            TutorialManager.OnShowLoadingOverlay += UpdateShowing;
            UpdateShowing(TutorialManager.ShowLoadingOverlay);
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            TutorialManager.OnShowLoadingOverlay -= UpdateShowing;
        }

        private void UpdateShowing(bool show)
        {
            content?.SetActive(show);
        }
    }
}
