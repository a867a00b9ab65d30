/*
 * A managed window, shown when win-match drop chance remains. ShowWindow resets state, fades in
 * the shine and calls OnChoose one second later. OnChoose opens OpenChestPanel on the win-match
 * chest and requests a chest token, retrying every second until it succeeds. On success,
 * OnCloseButton fills the cards, refreshes user info and inventory, and taps the chest after 1.5
 * s. When the chest panel closes, this window hides, unsubscribes, reports closure and runs
 * tutorials.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Effects;
using static Core.SharedSingletons;
using SolleTia.BackEnd.Chests;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UI.UGUI
{
    public class GrantRewardChestPanel : MonoBehaviour,
        IManageableWindow
    {
        [SerializeField] protected Graphic fade;
        [SerializeField] [FormerlySerializedAs("canvasGroup")] protected CanvasGroup shineCanvasGroup;
        [SerializeField] protected Transform shineGroupDefaultTransform;
        [SerializeField] protected Transform shineGroupOpenChestPanelTransform;

        [Header("Manageable Window settings")]
        [SerializeField] protected string windowId;
        [SerializeField] protected WindowShowMoment showMoment;
        [SerializeField] protected int windowPriority;
        [SerializeField] protected int maxWindowsStackSizeToShow;

        /// <summary>
        /// Assigned through OnWindowClose and invoked when the open-chest panel closes or after an
        /// error.
        /// </summary>
        protected Action<IManageableWindow> onWindowClose;

        private string chestId;
        private List<ItemInstance> grantedItems;
        
        [SerializeField] private GameObject errorWindow;
        
        public void OnCloseButton()
        {
            // Without granted items this only hides the error window.
            errorWindow.gameObject.SetActiveSafe(false);
            
            if (grantedItems != null)
            {
                
                var chestPanel = WindowManager.GetWindow<OpenChestPanel>();
                chestPanel.FillCards(grantedItems);

                // Removed again in OnOpenChestPanelClose.
                chestPanel.OnPanelClose += OnOpenChestPanelClose;

                SolleTia.BackEnd.PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true, false, false, false, false, false);
                SolleTia.BackEnd.PlayFabInventoryCtrl.UpdateInventory();
                
                // Taps the chest 1.5 s later.
                CoroutinesController.StartSimpleTimeOffsetCoroutine(() => { chestPanel.TapOnChest(); }, 1.5f);
            }
        }

        private void OnOpenChestPanelClose()
        {
            gameObject.SetActive(false);
            var chestPanel = WindowManager.GetWindow<OpenChestPanel>();
            if (chestPanel != null)
            {
                chestPanel.OnPanelClose -= OnOpenChestPanelClose;
                chestPanel.gameObject.SetActive(false);
                SolleTia.BackEnd.PlayFabUserInfoCtrl.UpdateUserInfo(null, true, false, false, false, false, false, false);
            }
            onWindowClose?.Invoke(this);

            TutorialManager.ProcessTutorials();
        }

        public void OnChoose()
        {
            fade.enabled = false;
            var chestPanel = WindowManager.GetWindow<OpenChestPanel>();
            chestPanel.gameObject.SetActive(true);
            // Moves the shine under the open-chest panel; ShowWindow moves it back to its default
            // parent.
            shineCanvasGroup.transform.SetParent(shineGroupOpenChestPanelTransform, false);
            chestPanel.ShowChest(PlayFabChestDropCtrl.WinMatchChestId, PlayFabChestDropCtrl.WinMatchChestId, ChestOpenRequester.GrantChestPanel);
            PlayFabChestDropCtrl.GrantChestToken(ChestDropType.WinMatch, ChooseChestTokenCallBack);
        }

        private void ChooseChestTokenCallBack(bool result,
            GrantChestResult grantChestResult)
        {
            // A failure or empty result retries after one second with the same callback, with no
            // attempt limit.
            if (result && grantChestResult.HasResult)
            {
                grantedItems = grantChestResult.GrantedItems;
                OnCloseButton();
                
                // Each successful grant lowers the win-match chance by one.
                PlayFabChestDropCtrl.SetWinMatchChance(PlayFabChestDropCtrl.DropInfo.WinMatchChance - 1);

                return;
            }

            CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
            {
                PlayFabChestDropCtrl.GrantChestToken(ChestDropType.WinMatch, ChooseChestTokenCallBack);
            }, 1f);
        }

        #region IManageableWindow implementation
        public string WindowId =>  windowId;

        public WindowShowState ShowState
        {
            get
            {
                // Refreshes drop info first, if a refresh action is set, then shows the window
                // only while a win-match drop chance remains.
                PlayFabChestDropCtrl.RefreshChestDropInfo?.Invoke();

                if (!PlayFabChestDropCtrl.DropInfo.HasWinMatchDropChance)
                {
                    return WindowShowState.ShouldBeNotShown;
                }
                
                return WindowShowState.ShouldBeShown;
            }
        }

        public WindowShowMoment ShowMoment =>  showMoment;
        public int WindowPriority =>  windowPriority;
        public int MaxWindowsStackSizeToShow =>  maxWindowsStackSizeToShow;

        public Action<IManageableWindow> OnWindowClose
        {
            get => onWindowClose;
            set => onWindowClose = value;
        }

        public void ShowWindow()
        {
            // Clearing grantedItems makes an early OnCloseButton only hide the error window.
            chestId = null;
            grantedItems = null;
            fade.enabled = true;
            gameObject.SetActive(true);
            shineCanvasGroup.transform.SetParent(shineGroupDefaultTransform, false);
            // Runs on this component, so OnDisable's StopAllCoroutines stops it and then resets
            // the alpha to 0.
            StartCoroutine(UIEffects.LerpAlpha(shineCanvasGroup, 0f, 0.7f, 0.5f));
            CoroutinesController.StartSimpleTimeOffsetCoroutine(OnChoose, 1f);
        }

        /// <summary>
        /// Hiding is done in OnOpenChestPanelClose instead.
        /// </summary>
        public void HideWindow()
        {
        }
        #endregion

        /// <summary>
        /// Errors reuse the normal close path, including the close callback and tutorials.
        /// </summary>
        public void HideWindowOnError()
        {
            OnOpenChestPanelClose();
        }

        private void OnDisable()
        {
            StopAllCoroutines();
            shineCanvasGroup.alpha = 0;
        }
    }
}
