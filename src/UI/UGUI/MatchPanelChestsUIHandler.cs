using System;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// The chests part of the lobby: the chests button, the chests panel (tracked in the window
    /// stack with a fake push) and the preview of one chest. The button shows only after the lobby
    /// pop-ups are through (AllowShowChests).
    /// </summary>
    public class MatchPanelChestsUIHandler : MonoBehaviour
    {
        /// <summary>
        /// True when the chests panel opens, false when it closes.
        /// </summary>
        public static Action<bool> OnClickChestButton;

        [SerializeField] private GameObject chestsButton;
        [SerializeField] private GameObject chestsPanel;
        [SerializeField] private GameObject tokensChestsProgress;
        [SerializeField] private GameObject chestPreviewHolder;
        [SerializeField] private Animator chestPreviewAnimator;
        [SerializeField] private Text tokensChestsText;
        [SerializeField] private AudioClip defaultChestClickClip;

        private bool chestsAllowed;
        private bool chestsButtonWanted = true;
        private GameObject chestPreview;

        public AudioClip GetDefaultChestClickClip => defaultChestClickClip;

        public void AllowShowChests()
        {
            chestsAllowed = true;
            UpdateChestsButton();
        }

        public void ShowChestsButton(bool show)
        {
            chestsButtonWanted = show;
            UpdateChestsButton();
        }

        public void StartShowTokensChestsProgress()
        {
            if (tokensChestsProgress != null)
            {
                tokensChestsProgress.SetActive(true);
            }
        }

        /// <summary>
        /// The chests button's target.
        /// </summary>
        public void OnChestButtonClick()
        {
            if (chestsPanel == null || chestsPanel.activeSelf)
            {
                return;
            }
            chestsPanel.SetActive(true);
            WindowManager.FakePushPanel(PanelType.LobbyChestPanel);
            OnClickChestButton?.Invoke(true);
        }

        public void TryHidePanel()
        {
            if (chestsPanel == null || !chestsPanel.activeSelf)
            {
                return;
            }
            chestsPanel.SetActive(false);
            WindowManager.FakePopPanel(PanelType.LobbyChestPanel);
            OnClickChestButton?.Invoke(false);
        }

        /// <summary>
        /// Shows the chest's graphic in the preview and plays the given animator trigger on it.
        /// </summary>
        public void ShowChestWithTrigger(string chestItemId, string trigger)
        {
            if (chestPreviewHolder == null)
            {
                return;
            }
            if (chestPreview != null)
            {
                Destroy(chestPreview);
            }
            chestPreviewHolder.SetActive(true);
            chestPreview = UIFactory.CreateItem(chestItemId, chestPreviewHolder);
            if (chestPreviewAnimator != null && !string.IsNullOrEmpty(trigger))
            {
                chestPreviewAnimator.SetTrigger(trigger);
            }
        }

        public void SetTokensChestsText(string localizationId)
        {
            if (tokensChestsText != null)
            {
                tokensChestsText.text = Localization.Get(localizationId, true);
            }
        }

        /// <summary>
        /// Buys a chest of the type for soft currency; a failed purchase is reported to the player.
        /// </summary>
        public void BuyChestWithTypeImplementation(ChestType chestType)
        {
            var cost = PlayFabChestsCtrl.PurchaseCostOfChestWithType(chestType);
            PlayFabChestsCtrl.BuyChestContainerWithType(chestType, (result, error) =>
            {
                if (!result)
                {
                    NotificationViewManager.ShowErrorWindow(error != null
                        ? error.ErrorMessage
                        : string.Format(Localization.Get("shop_screen_not_enough_bills", true), cost));
                }
            }, false);
        }

        private void UpdateChestsButton()
        {
            if (chestsButton != null)
            {
                chestsButton.SetActive(chestsAllowed && chestsButtonWanted);
            }
        }
    }
}
