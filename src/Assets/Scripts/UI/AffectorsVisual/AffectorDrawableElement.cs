using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.AffectorsVisual
{
    /// <summary>
    /// The countdown ring of an affector icon, with the ring colours for negative and positive
    /// affectors.
    /// </summary>
    public class AffectorDrawableElement : MonoBehaviour
    {
        [SerializeField] private Image elementImage;
        [SerializeField] private Color negativeEffectColor = Color.red;
        [SerializeField] private Color positiveEffectColor = Color.green;

        public Image ElementImage => elementImage;

        public Color NegativeEffectColor => negativeEffectColor;

        public Color PositiveEffectColor => positiveEffectColor;
    }
}
