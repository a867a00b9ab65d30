/*
 * Runs the end-of-season reward claim as a staged screen. An Init method fills the rank and season
 * labels and gets the granted item ids, either from a live claim request or from data saved in
 * PlayerPrefs. In both cases _responseReceived is set. Pressing claim hides the intro and polls
 * that flag every 0.5 unscaled seconds, then shows a chest. Three taps open the chest, and half a
 * second later one card per granted item is built. A drag snapper keeps one card in focus. Once
 * every card is opened, a background tap deletes the saved PlayerPrefs entry and closes the window
 * through onWindowClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Common.InventoryItem;
using Assets.Scripts.UI.ResultScreen;
using SolleTia.BackEnd;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ClaimSeasonRewardsPanel : MonoBehaviour, IManageableWindow
    {
        [SerializeField, Header("IManageableWindow settings")] protected string windowId;
        [SerializeField] protected WindowShowMoment showMoment;
        [SerializeField] protected int windowPriority;
        [SerializeField] protected int maxWindowsStackSizeToShow;
        protected System.Action<IManageableWindow> onWindowClose;
        
        [SerializeField, Header("Internal settings")] protected Text seasonInfoPart1Label;
        [SerializeField] protected Text seasonInfoPart2Label;
        [SerializeField] protected Button claimRewardsButton;
        [SerializeField] protected GameObject claimRewardsWindow;
        [SerializeField] protected GameObject seasonRewardCardPrefab;
        [SerializeField] protected GameObject seasonRewardsGrid;
        [SerializeField] protected DragSnapper dragSnapper;

        [SerializeField] protected Text seasonMaxRankLabel;

        [SerializeField] protected GameObject chestSlotObject;
        [SerializeField] protected Animator chestSlotAnimator;
        
        [SerializeField] protected AudioClip showCardsSound;
        [SerializeField] protected AudioClip showChestSound;

        [SerializeField] protected GameObject closeRewardButton;

        [SerializeField] protected GameObject seasonRewardScreenTitle;

        /// <summary>
        /// Both values stay -1 until InitWithSeasonData or InitWithPreviouslySavedSeasonRewardData
        /// runs.
        /// </summary>
        private int maxReachedRank = -1;
        private int seasonIndex = -1;

        /// <summary>
        /// This is the last item index reported by the drag snapper. It is used to pick the focused
        /// card out of rewardCardUIHandlerList.
        /// </summary>
        private int currentIndex = -1;
        
        /// <summary>
        /// Reset to 0 whenever the chest is shown. Tap counts 1, 2 and 3 select the open-1, open-2
        /// and open-3 triggers.
        /// </summary>
        private int _chestTapCounter;
        /// <summary>
        /// Until this is true, OnTapBackground ignores taps, so the window cannot be closed before
        /// the cards appear.
        /// </summary>
        private bool _cardShowed;

        /// <summary>
        /// Set by the claim callback or, on the saved-data path, at once.
        /// WaitForGrantedSeasonRewardsCoroutine polls it, so the callback may arrive before or
        /// after the claim button is pressed.
        /// </summary>
        private bool _responseReceived;

        /// <summary>
        /// After each build, the list is sorted left to right by local x position, so OnSnapEnded
        /// can index it with the snapper's item index.
        /// </summary>
        private List<SeasonRewardPlaceholderHandler> rewardCardUIHandlerList = new List<SeasonRewardPlaceholderHandler>();

        private List<string> grantedSeasonRewardItems = new List<string>();

        private Animator _animator;

        private SeasonRewardPlaceholderHandler selectedRewardCardHandler;

        private Coroutine waitForResponceCoroutine;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
            // Starting in the default animator state, with any pending showCards trigger cleared,
            // keeps the cards hidden until ShowCards fires.
            _animator.SetTrigger("default");
            _animator.ResetTrigger("showCards");
        }

        private void OnEnable()
        {
            // Subscribing on enable and unsubscribing on disable means a hidden panel receives no
            // snap events and never subscribes twice.
            dragSnapper.OnSnapEnded += OnSnapEnded;
        }

        private void OnDisable()
        {
            dragSnapper.OnSnapEnded -= OnSnapEnded;
        }

        /// <summary>
        /// Moves the selection flag to the card the snapper stopped on. Snapping from card 0 to
        /// card 1 deselects 0 and selects 1, and snapping onto the already-focused card changes
        /// nothing. With no cards built, only the index is stored.
        /// </summary>
        private void OnSnapEnded(int index)
        {
            currentIndex = index;
            
            if (rewardCardUIHandlerList.Count > 0)
            {
                var activeRewardHandler = rewardCardUIHandlerList[currentIndex];

                if (selectedRewardCardHandler != activeRewardHandler)
                {
                    if(selectedRewardCardHandler != null)
                        selectedRewardCardHandler.IsSelected = false;
                    
                    if(activeRewardHandler != null)
                        activeRewardHandler.IsSelected = true;

                    selectedRewardCardHandler = activeRewardHandler;
                }
            }
            
          
        }

        public void InitWithSeasonData(int maxRank, int newSeasonIndex)
        {
            // Every Init starts from the intro state: chest, close button and title hidden, claim
            // window and button visible.
            chestSlotObject.SetActive(false);
            claimRewardsWindow.SetActive(true);
            closeRewardButton.SetActive(false);
            seasonRewardScreenTitle.SetActive(false);
            claimRewardsButton.gameObject.SetActive(true);
            
            maxReachedRank = maxRank;
            seasonIndex = newSeasonIndex;
            
            seasonMaxRankLabel.text = UIRankTools.RankToString(maxReachedRank, true);
            
            seasonInfoPart1Label.text = string.Format(Localization.Get("season_rewards_screen_info_part1_label"), seasonIndex, UIRankTools.RankToString(maxReachedRank, false));
            
            seasonInfoPart2Label.text = string.Format(Localization.Get("season_rewards_screen_info_part2_label"), UIRankTools.RankToString(maxReachedRank, false));
            
            // Only the granted item list from the claim reply is used. The response flag is raised
            // before the inventory refresh is requested.
            PlayFabSeasonCtrl.ClaimSeasonRewards((claimResult, claimErrorMessage, grantedItems) =>
            {
                grantedSeasonRewardItems = grantedItems;
                _responseReceived = true;

                PlayFabInventoryCtrl.UpdateInventory();
            });
        }
        
        /// <summary>
        /// Запускается когда в прошлый раз был закрыт/свернут клейм сезонных наград
        /// </summary>
        public void InitWithPreviouslySavedSeasonRewardData()
        {
            chestSlotObject.SetActive(false);
            claimRewardsWindow.SetActive(true);
            closeRewardButton.SetActive(false);
            seasonRewardScreenTitle.SetActive(false);
            claimRewardsButton.gameObject.SetActive(true);
            
            // The saved value is a string dictionary with the keys maxRankAchieved,
            // finishedSeasonIndex and grantedItems. grantedItems is itself a JSON-encoded string
            // list. A missing key makes the dictionary indexer throw.
            string seasonRewardsSavedDataString = PlayerPrefs.GetString(PlayFabSeasonCtrl.SeasonRewardsPlayerPrefsKey());
            var seasonRewardsSavedData = JsonWrapper.DeserializeObject<Dictionary<string, string>>(seasonRewardsSavedDataString);
            maxReachedRank = Convert.ToInt32(seasonRewardsSavedData["maxRankAchieved"]);
            seasonIndex = Convert.ToInt32(seasonRewardsSavedData["finishedSeasonIndex"]);
            grantedSeasonRewardItems = JsonWrapper.DeserializeObject<List<string>>(seasonRewardsSavedData["grantedItems"]);
            
            // No request is made on this path, so when claim is pressed the polling loop sees the
            // flag already set and shows the chest without waiting.
            _responseReceived = true;
            
            seasonMaxRankLabel.text = UIRankTools.RankToString(maxReachedRank, true);
            
            seasonInfoPart1Label.text = string.Format(Localization.Get("season_rewards_screen_info_part1_label"), seasonIndex, UIRankTools.RankToString(maxReachedRank, false));
            
            seasonInfoPart2Label.text = string.Format(Localization.Get("season_rewards_screen_info_part2_label"), UIRankTools.RankToString(maxReachedRank, false));
        }
        
        
        // Манипуляции когда нажимают на карту полученной награды
        private bool OnClickSeasonReward(SeasonRewardPlaceholderHandler handler)
        {
            // Прокручиваем в центр карту
            ScrollToSeasonReward(handler);
            
            // Определяем колличество доступных карт
            int openedSeasonRewards = 0;
            // A tap on the card that is already in focus counts that card as opened, even if
            // SeasonRewardOpened does not report it yet.
            bool clickHandlerIsSelected = selectedRewardCardHandler == handler; // Проверка, что карта в фокусе нажатая
            
            foreach (SeasonRewardPlaceholderHandler rewardCardHandler in rewardCardUIHandlerList)
            {
                // For example, with three cards, two already opened and a tap on the focused third
                // one, the count reaches 3 and the close button appears.
                if (rewardCardHandler.SeasonRewardOpened() ||
                    clickHandlerIsSelected && rewardCardHandler == handler) // Получаем состояние карт (Closed/Opened)
                {
                    openedSeasonRewards++;
                }
            }

            // Если открыты все карты, то отображаем кнопку закрыть
            if (openedSeasonRewards == rewardCardUIHandlerList.Count)
            {
                closeRewardButton.SetActive(true);
            }

            // Returns true only when the tapped card is the focused one. This value goes back to
            // the card through the callback registered in ConfigureSeasonRewardCard.
            return selectedRewardCardHandler == handler;
        }
        
        // Скрол к карте, которую тыкнул юзер
        private void ScrollToSeasonReward(SeasonRewardPlaceholderHandler handler)
        {
            // This local shadows the seasonIndex field. It is the card's position among the grid's
            // active children, not a season number.
            int seasonIndex = seasonRewardsGrid.transform.GetActiveChildElementIndex(handler.gameObject);
            dragSnapper.ScrollToItem(seasonIndex, seasonIndex == 0);
            
        }

        private void InitCardsWithSeasonRewards(List<string> grantedItems)
        {
            // Clearing the list and destroying the old children first means repeated builds
            // replace the cards instead of adding to them. A null item list leaves the grid and
            // list empty.
            rewardCardUIHandlerList.Clear();
            seasonRewardsGrid.DestroyAllChilds();
            
            if (grantedItems != null)
            {
                foreach (var grantedItem in grantedItems)
                {
                    var newCard = UIHelper.AddChild(seasonRewardsGrid, seasonRewardCardPrefab);
                    var handler = newCard.GetComponent<SeasonRewardPlaceholderHandler>();
                    handler.ConfigureSeasonRewardCard(grantedItem, OnClickSeasonReward);

                    rewardCardUIHandlerList.Add(handler);
                }
            }
            
            seasonRewardsGrid.SortChilds();
            
          
            // The handler list follows the on-screen order, not the order of grantedItems.
            rewardCardUIHandlerList.Sort((x, y) =>
           {
                return x.transform.localPosition.x.CompareTo(y.transform.localPosition.x);
            });
        }

        /// <summary>
        /// Проп для отображения информации об окончании показа всех карточек наград
        /// </summary>
        private bool AllRewardsOpened()
        {
            // An empty card list counts as all opened.
            bool allRewardsOpened = true;
            foreach (var rewardCardUIHandler in rewardCardUIHandlerList)
            {
                if (rewardCardUIHandler.SeasonRewardOpened() == false)
                {
                    allRewardsOpened = false;
                    break;
                }
            }

            return allRewardsOpened;
        }

        private void ShowSeasonRewardChest()
        {
            UIHelper.PlayAudioClip(showChestSound);

            chestSlotObject.SetActive(true);
            // Showing the chest returns the panel animator to default and clears every open
            // trigger and the tap counter, so the chest always starts again from its show state.
            _animator.SetTrigger("default");
            _animator.ResetTrigger("showCards");

            chestSlotAnimator.SetTrigger("show");
            chestSlotAnimator.ResetTrigger("open-1");
            chestSlotAnimator.ResetTrigger("open-2");
            chestSlotAnimator.ResetTrigger("open-3");
            _chestTapCounter = 0;
        }

        private void ShowCards()
        {
            _cardShowed = true;

            seasonRewardScreenTitle.SetActive(true);

            InitCardsWithSeasonRewards(grantedSeasonRewardItems);
            _animator.SetTrigger("showCards");

            UIHelper.PlayAudioClip(showCardsSound);
        }

        public void TapOnSeasonRewardChest()
        {
            // Each tap first clears the open triggers that have not fired yet, so at most one open
            // trigger is pending at a time.
            chestSlotAnimator.ResetTrigger("open-1");
            chestSlotAnimator.ResetTrigger("open-2");
            chestSlotAnimator.ResetTrigger("open-3");
            ++_chestTapCounter;

            // The randomized sound component is optional. The tap still advances the chest without
            // it.
            var rAnimRunner = chestSlotObject.GetComponentInChildren<RandomizedSound>();
            if (rAnimRunner != null)
            {
                rAnimRunner.PlayRandomizedSound();
            }

            if (_chestTapCounter == 1)
            {
                chestSlotAnimator.SetTrigger("open-1");
            }

            if (_chestTapCounter == 2)
            {
                chestSlotAnimator.SetTrigger("open-2");
            }

            // Only the third tap starts the card reveal. A fourth or later tap matches no branch
            // and only clears triggers and plays the sound.
            if (_chestTapCounter == 3)
            {
                chestSlotAnimator.ResetTrigger("open-1");
                chestSlotAnimator.ResetTrigger("open-2");
                chestSlotAnimator.SetTrigger("open-3");

                StartCoroutine(WaitForCardsShowCoroutine());
            }
        }
        
        public void OnClaimSeasonRewardsPressed()
        {
            claimRewardsWindow.SetActive(false);
            // The handle is kept so the coroutine can clear it once it finishes waiting.
            waitForResponceCoroutine = StartCoroutine(WaitForGrantedSeasonRewardsCoroutine());
        }

        private IEnumerator WaitForGrantedSeasonRewardsCoroutine()
        {
            while (!_responseReceived)
            {
                // Real-time waiting keeps the polling going even when Time.timeScale is 0.
                yield return new WaitForSecondsRealtime(0.5f);
            }

            if (waitForResponceCoroutine != null)
            {
                StopCoroutine(waitForResponceCoroutine);
                waitForResponceCoroutine = null;
            }
            
            ShowSeasonRewardChest();
        }

        private IEnumerator WaitForCardsShowCoroutine()
        {
            // Cards appear 0.5 unscaled seconds after the third chest tap.
            yield return new WaitForSecondsRealtime(0.5f);
            
            ShowCards();
        }

        public void OnTapBackground()
        {
            if (!_cardShowed)
            {
                return;
            }

            // The window closes only after every card is opened. Deleting the saved key stops the
            // saved-data branch of ShowState and ShowWindow from reopening it.
            if (AllRewardsOpened())
            {
                rewardCardUIHandlerList.Clear();
                seasonRewardsGrid.DestroyAllChilds();
                PlayerPrefs.DeleteKey(PlayFabSeasonCtrl.SeasonRewardsPlayerPrefsKey());
                HideWindow();
            }
        }
        
        #region IManageableWindow implementation
        
        public string WindowId => windowId;
        public WindowShowMoment ShowMoment => showMoment;
        public int WindowPriority => windowPriority;
        public int MaxWindowsStackSizeToShow => maxWindowsStackSizeToShow;
        public System.Action<IManageableWindow> OnWindowClose
        {
            get => onWindowClose;
            set => onWindowClose = value;
        }
        
        public WindowShowState ShowState
        {
            get
            {
                // Reports ResultNotReady until the season data has been fetched. After that, the
                // window is shown if the live season check passes or saved reward data exists.
                if (PlayFabSeasonCtrl.PlayerSeasonDataFetched)
                {
                    if (PlayFabSeasonCtrl.CheckPlayerSeasonState() ||
                        PlayerPrefs.HasKey(PlayFabSeasonCtrl.SeasonRewardsPlayerPrefsKey()))
                    {
                        return WindowShowState.ShouldBeShown;
                    }

                    return WindowShowState.ShouldBeNotShown;
                }

                return WindowShowState.ResultNotReady;
            }
        }

        public void ShowWindow()
        {
            gameObject.SetActive(true);
            // A pending live claim takes precedence over saved data. If neither applies, the panel
            // is activated without any data being loaded.
            if (PlayFabSeasonCtrl.CheckPlayerSeasonState())
            {
                InitWithSeasonData(PlayFabSeasonCtrl.SeasonMaxRankAchieved, PlayFabSeasonCtrl.LastPlayerSeasonId);
            }
            else if (PlayerPrefs.HasKey(PlayFabSeasonCtrl.SeasonRewardsPlayerPrefsKey()))
            {
                InitWithPreviouslySavedSeasonRewardData();
            }
        }

        public void HideWindow()
        {
            gameObject.SetActive(false);
            // Unlike in the other windows, hiding here also notifies the window manager. So
            // OnTapBackground closes the window fully.
            onWindowClose?.Invoke(this);
        }
        #endregion IManageableWindow implementation
    }

}
