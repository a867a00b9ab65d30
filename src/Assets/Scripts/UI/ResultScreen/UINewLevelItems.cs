using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
    /// <summary>
    /// New-level panel of the finish board: plays its show animation until the player confirms.
    /// </summary>
    public class UINewLevelItems : MonoBehaviour
    {
        private static readonly int ANIMATOR_SHOW = Animator.StringToHash("Show");

        [SerializeField]
        private Animator animator;

        public void StartAnimation()
        {
            animator.enabled = true;
            animator.Play(ANIMATOR_SHOW, -1, 0f);
        }

        /// <summary>
        /// Stops the animation and hides the panel.
        /// </summary>
        public void StopAnimation()
        {
            animator.enabled = false;
            gameObject.SetActive(false);
        }
    }
}
