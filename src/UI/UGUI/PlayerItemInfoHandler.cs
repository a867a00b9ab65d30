/*
 * Fills an item panel with an icon under iconPosition plus a localized title and description,
 * taken either from a button the UI factory makes from a button id or from a given prefab and two
 * localization keys.
 */
using UI.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class PlayerItemInfoHandler : MonoBehaviour
    {
        [SerializeField] private Transform iconPosition = null;
        [SerializeField] private Text descriptionText = null;
        [SerializeField] private Text titleText = null;

        /// <summary>
        /// Button shown by the last SetButtonInfo call, handed back to the factory before the next
        /// one is made; it is null until the first call.
        /// </summary>
        private IUIButton lastSavedButton = null;

        public void SetButtonInfo(string buttonId)
        {
            UIFactory.Buttons.ReleaseButton(lastSavedButton);
            lastSavedButton = UIFactory.Buttons.CreateButton(new ButtonCreationSettings(ButtonCreationType.SimplePreview, buttonId), iconPosition);

            titleText.SetTextSafe(UIFactory.Buttons.UnlockableItemsContainer.GetLocalization(lastSavedButton.Id, LocalizationType.Title));
            descriptionText.SetTextSafe(UIFactory.Buttons.UnlockableItemsContainer.GetLocalization(lastSavedButton.Id, LocalizationType.Description));
        }

        public void SetItemInfo(GameObject iconPrefab, string titleKey, string descriptionKey)
        {
            iconPosition.DestroyAllChilds();
            UIHelper.AddChild(iconPosition, iconPrefab);
            titleText.SetTextSafe(Localization.Get(titleKey));
            descriptionText.SetTextSafe(Localization.Get(descriptionKey));
        }
    }
}
