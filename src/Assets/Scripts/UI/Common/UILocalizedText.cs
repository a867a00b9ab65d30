using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Common
{
    /// <summary>
    /// Fills the Text beside it with the localized string of its key whenever it is enabled.
    /// Disable it where code writes the text itself.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class UILocalizedText : MonoBehaviour
    {
        [SerializeField] private string localizationKey;

        private void OnEnable()
        {
            if (string.IsNullOrEmpty(localizationKey))
            {
                return;
            }

            GetComponent<Text>().text = Localization.Get(localizationKey);
        }
    }
}
