/*
 * Minimap marker that shows itself and tints its image by role when set as an attack or defence
 * target, and hides itself on Deactivate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MiniMap
{
    public class UIActionPoint : MonoBehaviour
    {
        public string ActionPointName;
        /// <summary>
        /// Needs at least two entries: index 0 colours a defence target and index 1 an attack
        /// target.
        /// </summary>
        [SerializeField] private Color[] pointColors;
        [SerializeField] private Image selfImage;
        [SerializeField] private Animator selfAnimator;

        /// <summary>
        /// Starts the Idle animation from its beginning when the component awakes.
        /// </summary>
        void Awake() {
            selfAnimator.Play("Idle", -1, 0);
        }

        public void SetAsAttackTarget() {
            gameObject.SetActive(true);
            selfImage.color = pointColors[1];
        }

        public void SetAsDefenceTarget() {
            gameObject.SetActive(true);
            selfImage.color = pointColors[0];
        }

        public void Deactivate() {
            gameObject.SetActive(false);
        }
    }
}
