/*
 * Shows a character's icon in an upgrade switcher, shows the arrow only when isHasPoint is true,
 * and on click passes the character's name to the supplied method.
 */
using Core;

using UnityEngine;
using UnityEngine.UI;

namespace SolleTia.CharacterUpgrades.UI
{
    public class UpgradeSwitchCharacterElement : MonoBehaviour
    {
        public delegate void ChangeCharacter(string characterName);

        [SerializeField] private Image selfImage;
        [SerializeField] private GameObject upgradeArrowObject;
        [SerializeField] private Button selfButton;

        public void Activate(Sprite characterSprite, string characterName, bool isHasPoint, ChangeCharacter changeCharacterMethod)
        {
            selfImage.sprite = characterSprite;
            upgradeArrowObject.SetActive(isHasPoint);

            // Captures the name and callback for this element's click listener.
            void OnClicked()
            {
                changeCharacterMethod(characterName);
            }

            selfButton.onClick.AddListener(OnClicked);
        }
    }
}
