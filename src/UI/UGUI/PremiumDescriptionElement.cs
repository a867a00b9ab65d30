/*
 * Shows the localized text for a given key in the serialized description label, replacing the text
 * it held.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class PremiumDescriptionElement : MonoBehaviour
    {
        [SerializeField] private Text description;

        public void SetDescription(string localizationKey)
        {
            description.text = Localization.Get(localizationKey);
        }
    }
}
