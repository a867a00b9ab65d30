/*
 * A manageable window that fills a roulette with chest items whenever it is enabled, then requests
 * a best-player chest grant from the backend while the roulette spins and slows down. On success
 * the roulette stops on the granted chest. After that stop animation the panel hides itself and
 * opens OpenChestPanel, and an inventory refresh then runs OnCloseButton to pass over the granted
 * items. The window reports its closure to the manager when OpenChestPanel closes, or directly
 * when closed after a failed grant. chestId and grantedItems are reset in ShowWindow and carry the
 * grant result between these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Chests;
using PlayFab.ClientModels;
using UI.UGUI.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ChooseChestPanel : MonoBehaviour, IManageableWindow
    {
        private const string EMPT_CHEST = "Chest-Empty";
        /// <summary>
        /// Ids repeat on purpose so common chests fill more roulette slots; all eight entries
        /// become roulette elements.
        /// </summary>
        private string[] chestsList =
            { "Chest_basic", "Chest_Rare", "Chest_basic", "Chest_Epic", "Chest_basic", "Chest_Rare", "Chest_basic", "Chest_Rare" };

        [SerializeField]
        protected RouletteGrid chestsRoulete;
        [SerializeField]
        protected GameObject chooseBth;
        [SerializeField]
        protected GameObject closeBtn;
        [SerializeField]
        protected Transform finalAnimationChestAnchor;
        [SerializeField]
        protected Color lbelColorActive;
        [SerializeField]
        protected Color lbelColorNotActive;

        [Header("Manageable Window settings"), SerializeField]
        protected string windowId;
        [SerializeField]
        protected WindowShowMoment showMoment;
        [SerializeField]
        protected int windowPriority;
        [SerializeField]
        protected int maxWindowsStackSizeToShow;
        protected Action<IManageableWindow> onWindowClose;

        private GameObject finalAnimationObject;

        /// <summary>
        /// Keyed by chest id, so for a repeated id only the last created object is kept and is the
        /// one the roulette can stop on.
        /// </summary>
        private Dictionary<string, GameObject> createdChests = new Dictionary<string, GameObject>();

        /// <summary>
        /// Both are set only by a successful grant; OnCloseButton uses them being non-null to
        /// choose between hand-off and plain closing.
        /// </summary>
        private string chestId;
        private List<ItemInstance> grantedItems;

        [SerializeField]
        private GameObject errorWindow;

        public void OnCloseButton()
        {
            base.GetComponent<Animator>().SetBool("Close", true);
            errorWindow.gameObject.SetActive(false);
            // The hand-off only happens after a successful grant; after an error, closing plays
            // the close animation and reports the window as closed.
            if (chestId != null && grantedItems != null)
            {
                closeBtn.SetActive(false);

                // OpenChestPanel was already activated and shown the chest in OnChooseAnimEnded;
                // here it receives the granted items to display.
                var window = WindowManager.GetWindow<OpenChestPanel>();
                window.FillCards(grantedItems);

                PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true, false, false, false, false, false);
                // Tap the chest 1.5 seconds later, giving the close animation and the user info
                // refresh time to run.
                Core.SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                {
                    window.TapOnChest();
                }, 1.5f);
            }
            else
            {
                onWindowClose?.Invoke(this);
            }
            
        }

        private void OnOpenChestPanelClose()
        {
            // The handler is added on every successful choose, so it is removed here to avoid it
            // firing again on later closings.
            WindowManager.GetWindow<OpenChestPanel>().OnPanelClose -= OnOpenChestPanelClose;
            
            onWindowClose?.Invoke(this);

            TutorialManager.ProcessTutorials();
        }

        public void OnClose()
        {
            base.gameObject.SetActive(false);
        }

        public void OnChoose() // для Random
        {
            chooseBth.SetActive(false);
            closeBtn.SetActive(false);
            // Both buttons stay hidden for the whole spin. The roulette start and deceleration are
            // issued after this request call.
            PlayFabChestDropCtrl.GrantChestToken(
                ChestDropType.BestPlayer, (isOk, chestResult) =>
                {
                    if (finalAnimationObject != null)
                        Destroy(finalAnimationObject);

                    if (isOk && chestResult.HasBestPlayerResult)
                    {
                        // Spends one best-player chance locally.
                        PlayFabChestDropCtrl.SetBestPlayerChance(
                            PlayFabChestDropCtrl.DropInfo.BestPlayerChance - 1);
                        // If the granted id has no roulette element, the roulette stops on the
                        // first created chest instead, while the real granted id is still stored
                        // and used below.
                        if (createdChests.ContainsKey(chestResult.TableResultItemId))
                            chestsRoulete.StopAtElement(createdChests[chestResult.TableResultItemId], OnChooseAnimEnded);
                        else{
                            Core.Debug.LogErrorUI("сундукама такого нет в списке! " + chestResult.TableResultItemId);
                            chestsRoulete.StopAtElement(createdChests.First().Value, OnChooseAnimEnded);
                        }

                        chestId = chestResult.TableResultItemId;
                        grantedItems = chestResult.GrantedItems;

                        OpenChestPanel.BaseReceiveChestInfo(chestResult.TableResultItemId, grantedItems,
                            Core.Metrica.Metrica.CurrencyCategory.BATTLE);
                    }
                    else
                    {
                        // After a failed grant the roulette is never stopped here. The buttons
                        // stay hidden and closing reports the window as closed, because chestId is
                        // still null.
                        errorWindow.gameObject.SetActive(true);
                    }
                });
            chestsRoulete.StartMove();
            chestsRoulete.DecelerationTo(0.95f);
        }

        private void OnChooseAnimEnded()
        {
            chooseBth.SetActive(false);
            // The panel hides before the chest opening, but it stays subscribed to OpenChestPanel
            // closing so it can report its own closure later.
            base.gameObject.SetActive(false);

            var window1 = WindowManager.GetWindow<OpenChestPanel>();
            window1.OnPanelClose += OnOpenChestPanelClose;
            window1.gameObject.SetActive(true);

            window1.ShowChest(chestId, chestId, ChestOpenRequester.ChooseChestPanel);

            // Once the inventory is refreshed, OnCloseButton finds chestId and grantedItems set
            // and does the hand-off.
            PlayFabInventoryCtrl.UpdateInventory((ai) =>
            {
                OnCloseButton();
            });
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            // Clearing both first stops chests from earlier showings from piling up.
            createdChests.Clear();
            chestsRoulete.Clear();

            for (int i = 0; i < chestsList.Length; i++)
            {
                CatalogItem catalogItem = PlayFabCatalogsCtrl.FindCatalogItem(chestsList[i]);
                // Uses the catalog item when it exists, otherwise creates the item from its id
                // alone; null results are skipped.
                var chest = catalogItem != null
                    ? UIFactory.CreateItem(catalogItem, chestsRoulete.RootTransform.gameObject, UIFactory.GraphicType.SimpleSprite,
                        null)
                    : UIFactory.CreateItem(chestsList[i], chestsRoulete.RootTransform.gameObject);
                if (chest)
                {
                    chestsRoulete.AddElement(chest);
                    createdChests[chestsList[i]] = chest;

                    chest.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                }
            }
        }

        #region IManageableWindow

        public string WindowId => windowId;
        public WindowShowState ShowState
        {
            get
            {
                // Drop info is refreshed before each check; the window is shown only while a
                // best-player drop chance exists.
                PlayFabChestDropCtrl.RefreshChestDropInfo?.Invoke();
                if(!PlayFabChestDropCtrl.DropInfo.HasBestPlayerDropChance)
                    return WindowShowState.ShouldBeNotShown;
                return WindowShowState.ShouldBeShown;
            }
        }
        public WindowShowMoment ShowMoment => showMoment;
        public int WindowPriority => windowPriority;
        public int MaxWindowsStackSizeToShow => maxWindowsStackSizeToShow;
        public Action<IManageableWindow> OnWindowClose { get => onWindowClose; set => onWindowClose = value; }

        public void ShowWindow()
        {
            // Clearing the last result makes a failed grant in this showing take the plain-close
            // path.
            chestId = null;
            grantedItems = null;

            base.gameObject.SetActive(true);
            chooseBth.SetActive(false);
            closeBtn.SetActive(false);

            base.GetComponent<Animator>().SetBool("Close", false);
            // The roulette starts on its own after one second, with no user input.
            Core.SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(OnChoose, 1);
        }
        public void HideWindow()
        {
            // do nothing, animator
        }

        #endregion
    }
}
