/*
 * Shows one affector icon: Show stores the affector id, swaps in the sprite and tints it with the
 * serialized negative or positive colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Healthbars.AffectorsIcon
{
    public class UIAffectorIcon : MonoBehaviour
    {
        [SerializeField]
        private Color positiveColor = Color.green;

        [SerializeField]
        private Color negativeColor = Color.red;

        [SerializeField]
        private Image icon;

        /// <summary>
        /// Set only by Show, so it stays null until Show is first called.
        /// </summary>
        public string AffectorId { get; private set; }

        public void Show(string affectorId, bool isNegative, Sprite sprite)
        {
            AffectorId = affectorId;
            icon.sprite = sprite;
            icon.color = isNegative ? negativeColor : positiveColor;
        }
    }
}
