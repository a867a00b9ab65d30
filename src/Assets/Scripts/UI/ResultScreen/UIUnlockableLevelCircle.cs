/*
 * Shows a level number and sets its animator's open or closed state, first from the initial flag
 * and later through Open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIUnlockableLevelCircle : MonoBehaviour
    {
        [SerializeField]
        private Text levelLabel;
        [SerializeField]
        private Animator animator;

        public void Initialize(int level, bool isOpened)
        {
            // The closed trigger is set only at setup, and Open switches the state afterwards.
            animator.SetTrigger(isOpened ? "Open" : "Closed");
            levelLabel.text = level.ToString();
        }

        public void Open()
        {
            animator.SetTrigger("Open");
        }

    }
}
