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
        [SerializeField] private ChestUIHandler chestSlotPrefab;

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

        private void Awake()
        {
            PlayFabChestsCtrl.onChestsUpdate += OnChestsUpdate;
        }

        private void OnDestroy()
        {
            PlayFabChestsCtrl.onChestsUpdate -= OnChestsUpdate;
        }

        /// <summary>
        /// Lays out a slot for each of the player's chests in the chests panel.
        /// </summary>
        private void OnChestsUpdate(bool result)
        {
            if (!result || chestsPanel == null || chestSlotPrefab == null)
            {
                return;
            }
            chestsPanel.DestroyAllChilds();
            foreach (var container in PlayFabChestsCtrl.GetAllContainersInfoList())
            {
                var slot = UIHelper.AddChild(chestsPanel, chestSlotPrefab.gameObject).GetComponent<ChestUIHandler>();
                slot.name = container.containerId;
                slot.SetChest(container.containerId, container.containerCatalogItemId);
                slot.onClickDelegete = OnChestClick;
                slot.GetComponent<Button>()?.onClick.AddListener(slot.ClickOn);
            }
        }

        /// <summary>
        /// A chest whose time is up opens; one still waiting or opening opens at once for its price.
        /// </summary>
        private void OnChestClick(ChestUIHandler slot)
        {
            var openChestPanel = WindowManager.GetWindow<OpenChestPanel>();
            openChestPanel.gameObject.SetActive(true);
            openChestPanel.ShowChest(slot.Id, slot.CatalogItemId, ChestOpenRequester.ChestsPanel);
            PlayFabChestsCtrl.OpenChestCallBack callBack = (result, items, category, chestInfo) =>
            {
                OpenChestPanel.BaseOpenChestCallBack(result, items, chestInfo, category);
                PlayFabUserInfoCtrl.UpdateUserInfo(null);
                PlayFabInventoryCtrl.UpdateInventoryWithoutChestContainers();
            };
            if (slot.IsReadyForOpen())
            {
                PlayFabChestsCtrl.OpenChest(slot.Id, callBack);
            }
            else
            {
                PlayFabChestsCtrl.FastOpenChest(slot.Id, callBack);
            }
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
