/*
 * Managed popup that appears after quest progress changes. It animates each changed quest's
 * progress and lets the player claim rewards for finished quests. ShowState reads the controller's
 * ChangedQuests map. ShowWindow copies that map locally, builds one hidden row per entry, reveals
 * the rows together and subscribes to the controller's claim events; HideWindow and OnDestroy
 * unsubscribe them. Claiming runs a coroutine that sends one claim per finished quest, and the
 * finish-claim event closes the window, which reports itself through OnWindowClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Quests;
using static Core.SharedSingletons;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class QuestRewardPanel : MonoBehaviour, IManageableWindow
    {
        [Header("IManageableWindow settings")]
        [SerializeField]
        protected string windowId;
        [SerializeField]
        protected WindowShowMoment showMoment;
        [SerializeField]
        protected int windowPriority;

        [SerializeField]
        protected int maxWindowsStackSizeToShow;
        
        #region Private variables

        protected Action<IManageableWindow> onWindowClose;
        
        /// <summary>
        /// Maps quest id to the progress gained since the last showing, copied from the controller.
        /// It gives the animation start point and the set of quests to claim.
        /// </summary>
        private Dictionary<string, int> changedQuests = new Dictionary<string, int>();
        private List<QuestsUIHandler> quests = new List<QuestsUIHandler>();
        
        // Finish panel
        [SerializeField]
        private GameObject proceedBlock;
        [SerializeField]
        private Transform questsParent;
        [SerializeField]
        private Text rewardText;
        [SerializeField]
        private GameObject questsPrefab;
        [SerializeField]
        private GameObject loadingObject;
        /// <summary>
        /// Counts finished quests among the shown rows; when it stays zero, proceedBlock is shown.
        /// </summary>
        private int activeQuestsCount;

        #endregion

        
        #region IManageableWindow

        public string WindowId => windowId;
        
        public WindowShowMoment ShowMoment => showMoment;
        
        public int WindowPriority => windowPriority;
        
        public int MaxWindowsStackSizeToShow => maxWindowsStackSizeToShow;

        public Action<IManageableWindow> OnWindowClose
        {
            get => onWindowClose;
            set => onWindowClose = value;
        }

        public WindowShowState ShowState
        {
            get
            {
                // The window is requested whenever any change is pending, but ShowWindow still
                // closes at once if none of those quests is finished.
                if (PlayFabQuestsCtrl.Instance.ChangedQuests.Count <= 0)
                {
                    return WindowShowState.ShouldBeNotShown;
                }
                
                return WindowShowState.ShouldBeShown;
            }
        }

        #endregion

        #region Unity callbacks

        [UsedImplicitly]
        public void GrantAllRewards()
        {
            // Each row gets this as its claim callback, so one click claims every finished changed
            // quest.
            CoroutinesController.StartSingletonCoroutine(nameof(GrantRewardsCoroutine), GrantRewardsCoroutine());
        }

        #endregion
        #region Public methods
        public void ShowWindow()
        {
            if (DynamicTutorialsController.Instance != null)
            {
                var tutorial = DynamicTutorialsController.Instance.GetTutorialByType(DynamicTutorialType.PassQuestsTutorial);
                // When the pass-quests tutorial can take over, pending changes are discarded, so
                // ShowState reports ShouldBeNotShown from then on, and the window closes.
                if (tutorial != null && tutorial.IsOverrideAnotherTutorials() && tutorial.IsAbleRaiseFirstStep)
                {
                    PlayFabQuestsCtrl.Instance.ChangedQuests.Clear();
                    HideWindow();
                    return;
                }
            }
            
            // Rows from a previous showing are destroyed before new ones are built. The null check
            // uses Unity's equality, so rows that are already destroyed are skipped.
            foreach (var oldQuest in quests)
            {
                if (oldQuest != null)
                {
                    Destroy(oldQuest.gameObject);
                }
            }
            quests.Clear();
            changedQuests.Clear();

            // The window is kept only if at least one changed quest is finished. Otherwise both
            // maps are cleared, so it won't be requested again for these changes.
            var isValidQuests = false;
            if (PlayFabQuestsCtrl.Instance.ChangedQuests.Count > 0)
            {
                foreach (var changedQuest in PlayFabQuestsCtrl.Instance.ChangedQuests)
                {
                    changedQuests.Add(changedQuest.Key, changedQuest.Value);
                    
                    var quest = Quests.QuestsHelper.GetQuest(changedQuest.Key);
                    if (quest != null && quest.IsFinished())
                    {
                        isValidQuests = true;
                    }
                }
            }

            if (!isValidQuests)
            {
                changedQuests.Clear();
                PlayFabQuestsCtrl.Instance.ChangedQuests.Clear();
                HideWindow();
                return;
            }

            // Subscribing happens only after validation. The early exits above still call
            // HideWindow, which removes handlers that were never added, and that is a no-op for C#
            // events.
            PlayFabQuestsCtrl.Instance.OnReceivedReward += OnReceivedReward;
            PlayFabQuestsCtrl.Instance.OnBeginClaimReward += OnBeginClaimReward;
            PlayFabQuestsCtrl.Instance.OnFinishClaimReward += OnFinishClaimReward;

            activeQuestsCount = 0;
            
            gameObject.SetActive(true);
			
            foreach (var changedQuest in changedQuests)
            {
                var quest = Quests.QuestsHelper.GetQuest(changedQuest.Key);

                if (quest == null)
                {
                    Debug.LogError($"quest = null! QuestCtrl instance = {PlayFabQuestsCtrl.Instance}");
                    continue;
                }
                
                // Rows start inactive and are revealed together in ShowAllQuests.
                var questGo = Instantiate(questsPrefab, questsParent);
                var questHandler = questGo.GetComponent<QuestsUIHandler>();
                questHandler.SetQuest(quest, false, null, GrantAllRewards);
                questHandler.SetHideOnClaimState(true);
                questGo.gameObject.SetActive(false);
                quests.Add(questHandler);
            }
            ShowAllQuests();
        }

        private void ShowAllQuests()
        {
            // Restarts the show animation from normalized time 0 on any layer (-1).
            GetComponent<Animator>().Play("FinishResultPanel-ShowChallenge", -1, 0f);
            
            for (var i = 0; i < quests.Count; i++)
            {
                quests[i].gameObject.SetActive(true);

                var targetQuest = Quests.QuestsHelper.GetQuest(quests[i]?.ElementQuest?.id);
                if (targetQuest == null)
                {
                    Debug.LogError("quest = null!");
                    continue;
                }

                if (targetQuest.IsFinished())
                {
                    activeQuestsCount++;
                }
                
                var currentProgress = Quests.QuestsHelper.CalculateQuestCurrentProgress(targetQuest);
                // Previous progress is the current value minus the recorded gain, and both are
                // clamped to the maximum. For example, current 7, gain 3 and max 5 give previous 4
                // and current 5, so the bar animates from 4 to 5.
                var previousProgress = currentProgress - changedQuests[targetQuest.id];
                var maxProgress = Quests.QuestsHelper.CalculateQuestProgressStatus(targetQuest);

                if (previousProgress > maxProgress)
                {
                    previousProgress = maxProgress;
                }
					
                if (currentProgress > maxProgress)
                {
                    currentProgress = maxProgress;
                }
					
                // The fourth argument is the clamped gap divided by 3, so a gap of 3 gives 1.
                quests[i].AnimateProgress((int)previousProgress, (int)currentProgress, (int)maxProgress, (currentProgress - previousProgress) / 3f, 1.5f);
            }
            
            // proceedBlock appears only when no shown quest is finished, that is, when there is
            // nothing to claim.
            proceedBlock.SetActive((activeQuestsCount <= 0));
        }

        private void OnBeginClaimReward()
        {
            loadingObject.SetActive(true);
        }

        private void OnFinishClaimReward()
        {
            loadingObject.SetActive(false);
            // A completed claim closes the whole window.
            HideWindow();
        }
        
        private void OnReceivedReward(string type, int value)
        {
            // Receiving a reward only hides the loader; the window stays open until the
            // finish-claim event.
            loadingObject.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Unsubscribes the claim events, deactivates the window, then notifies the manager. It
        /// runs on every close path, including ShowWindow's early exits and the end of a claim.
        /// </summary>
        public void HideWindow()
        {
            PlayFabQuestsCtrl.Instance.OnReceivedReward -= OnReceivedReward;

            PlayFabQuestsCtrl.Instance.OnBeginClaimReward -= OnBeginClaimReward;
            PlayFabQuestsCtrl.Instance.OnFinishClaimReward -= OnFinishClaimReward;
            
            gameObject.SetActive(false);
            onWindowClose?.Invoke(this);
        }

        /// <summary>
        /// Also unsubscribes here, in case the object is destroyed while the window is still shown.
        /// </summary>
        private void OnDestroy()
        {
            PlayFabQuestsCtrl.Instance.OnReceivedReward -= OnReceivedReward;

            PlayFabQuestsCtrl.Instance.OnBeginClaimReward -= OnBeginClaimReward;
            PlayFabQuestsCtrl.Instance.OnFinishClaimReward -= OnFinishClaimReward;
        }
        
        #endregion

        #region Private methods

        /// <summary>
        /// Sends a claim for each finished changed quest, waiting 0.2 real-time seconds between
        /// requests so that timeScale has no effect. If none qualify, the finish handler runs
        /// directly so the window still closes.
        /// </summary>
        private IEnumerator GrantRewardsCoroutine()
        {
            var isThereAnyQuest = false;
            foreach (var changedQuest in changedQuests)
            {
                var quest = Quests.QuestsHelper.GetQuest(changedQuest.Key);
                if (quest == null)
                {
                    continue;
                }

                if (quest.IsFinished())
                {
                    isThereAnyQuest = true;
                    PlayFabQuestsCtrl.Instance.SendClaimReward(changedQuest.Key);
                    yield return new WaitForSecondsRealtime(200 / 1000f);
                }
            }

            if (!isThereAnyQuest)
            {
                OnFinishClaimReward();
            }
        }
        
        #endregion
    }
}
