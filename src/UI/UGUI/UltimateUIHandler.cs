/*
 * Shows ultimate-ability text for a character, using characterNameLocalization as the localization
 * key for both the description and the name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class UltimateUIHandler:MonoBehaviour
    {
        public string characterOwnerId;
        
        public Text description;

        public Image sprite;

        [Header("Temp")] 
        public string characterNameLocalization;

        public void Refresh()
        {
            description.text = Localization.Get($"{characterNameLocalization}_description");
        }

        /// <summary>
        /// Returns the localized name up to the first "-": "Name-Title" gives "Name", and a name
        /// without "-" comes back whole.
        /// </summary>
        public string GetCharacterName()
        {
            var fullName = Localization.Get(characterNameLocalization);
            var separatorIndex = fullName.IndexOf("-");
            if (separatorIndex < 0) return fullName;
            return fullName.Substring(0, separatorIndex);
        }
    }
}
