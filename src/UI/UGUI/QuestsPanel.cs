/*
 * Panel listing the in-game quests as rows. The rows are rebuilt each time the panel is enabled
 * and whenever the controller reports new quest data. A row flagged BustedByAds survives the
 * rebuild: it keeps its sibling position and animates from its old progress to the new one instead
 * of being recreated. Activate and Close register the panel with the window and panel handlers and
 * toggle non-workshop objects. A loading object is shown between the controller's begin-claim and
 * finish-claim events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UI.UGUI.Recommendations;
using Tutorial.DynamicTutorial;
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    public class QuestsPanel : MonoBehaviour, IRecommendationPanel<ClaimQuestRewardsRecommendationDetails>
    {
        [SerializeField]
        private GameObject questPrefab;
        [SerializeField]
        private GameObject emptyQuestPrefab;
        [SerializeField]
        private List<Transform> positions = new List<Transform>();
        [SerializeField]
        private GameObject questsContainer;
        [SerializeField]
        private GameObject questLoadingObject;
    
        /// <summary>
        /// Raised by Close before the panel deregisters; QuestsBlockButton listens to it to store
        /// the seen quest count.
        /// </summary>
        public Action OnPanelClosed;

        /// <summary>
        /// Static, so it fires on the activation of any instance.
        /// </summary>
        public static Action OnPanelActivate;


        public event Action OnRecommendationPanelClosed;
        

        private readonly List<QuestsUIHandler> quests = new List<QuestsUIHandler>();

        private void Awake()
        {
            PlayFabQuestsCtrl.Instance.OnQuestsGetted += OnQuestsGetted;

            PlayFabQuestsCtrl.Instance.OnBeginClaimReward += OnBeginClaimReward;
            PlayFabQuestsCtrl.Instance.OnFinishClaimReward += OnFinishClaimReward;
        }

        private void OnBeginClaimReward()
        {
            questLoadingObject.gameObject.SetActive(true);
        }

        private void OnFinishClaimReward()
        {
            questLoadingObject.gameObject.SetActive(false);
        }

        private void OnQuestsGetted()
        {
            // A direct call runs the rebuild even while the panel is inactive.
            OnEnable();
        }

        private void OnEnable()
        {
            var bustedIndex = 0;
            // Only the first busted row gets the animated update. Its sibling index is captured
            // before the other rows are removed so it can be restored after the new rows are
            // appended.
            var bustedQuestHandler = quests.FirstOrDefault((quest) => quest.BustedByAds);
            if (bustedQuestHandler != null)
            {
                bustedIndex = bustedQuestHandler.transform.GetSiblingIndex();
            }

            // Each RemoveAt is offset by i-- so the next element isn't skipped. The parent is
            // cleared because Destroy only takes effect at the end of the frame, and this keeps
            // dying rows out of the container while new ones are added.
            for (var i = 0; i < quests.Count; i++)
            {
                if (!quests[i].BustedByAds)
                {
                    quests[i].transform.parent = null;
                    Destroy(quests[i].gameObject);
                    quests.RemoveAt(i);
                    i--;
                }
            }
        
            for (var i = 0; i < PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests.Length; i++)
            {
                // Quests beyond the number of positions are not shown; for example, 5 quests with
                // 3 positions show only the first 3.
                if (i >= positions.Count)
                {
                    continue;
                }

                QuestsUIHandler quest;
                if (bustedQuestHandler != null && PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests[i].id == bustedQuestHandler.ElementQuest.id)
                {
                    var currentQuest = PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests[i];
                
                    var currentProgress = Quests.QuestsHelper.CalculateQuestCurrentProgress(currentQuest);
                    // Previous progress comes from the quest data the row still holds, before
                    // SetQuestImplicitly replaces it with the current data.
                    var previousProgress = Quests.QuestsHelper.CalculateQuestCurrentProgress(bustedQuestHandler.ElementQuest);
                    var maxProgress = Quests.QuestsHelper.CalculateQuestProgressStatus(currentQuest);

                    if (previousProgress > maxProgress)
                    {
                        previousProgress = maxProgress;
                    }
                
                    if (currentProgress > maxProgress)
                    {
                        currentProgress = maxProgress;
                    }
                
                    // Unlike the reward panel, the fourth argument here is the raw clamped gap
                    // rather than a third of it.
                    bustedQuestHandler.AnimateProgress((int)previousProgress, (int)currentProgress, (int)maxProgress, 
                        currentProgress - previousProgress, 0.03f);
                    bustedQuestHandler.SetQuestImplicitly(currentQuest);
                }
                else
                {
                    quest = UIHelper.AddChild(questsContainer, questPrefab).GetComponent<QuestsUIHandler>();
                    quest.SetQuest(PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests[i], true, OnAdsRequestStateChanged, null);
                    quests.Add(quest);
                }
            }
        
            if (bustedQuestHandler != null)
            {
                // Puts the kept row back at its original position after the rebuilt rows were
                // appended.
                bustedQuestHandler.transform.SetSiblingIndex(bustedIndex);
            }
            quests.ForEach(
                (quest) =>
                {
                    quest.UpdateAdsButton();
                });
        }

        public void Activate()
        {
            WindowManager.FakePushPanel(PanelType.QuestsPanel);
            UIPanelsHandler.RegisterPanel(HandledPanel.QuestsPanel, true);

            // Non-workshop objects stay disabled while the panel is open, and Close re-enables
            // them.
            MatchGamePanel.NotWorkshopObjectsEnabled = false;
            
            gameObject.SetActive(true);
            OnPanelActivate?.Invoke();
        }

        public void Close()
        {
            MatchGamePanel.NotWorkshopObjectsEnabled = true;
            OnPanelClosed?.Invoke();
            
            WindowManager.FakePopPanel(PanelType.QuestsPanel);
            UIPanelsHandler.RegisterPanel(HandledPanel.QuestsPanel, false);
            gameObject.SetActive(false);
            OnRecommendationPanelClosed?.Invoke();
        }

        /// <summary>
        /// Passes the inverse of the in-progress flag to every row's ads button.
        /// </summary>
        private void OnAdsRequestStateChanged(bool adsRequestInProgress)
        {
            foreach (var quest in quests)
            {
                quest.UpdateAdsButton(!adsRequestInProgress);
            }
        }

        private void OnDestroy()
        {
            PlayFabQuestsCtrl.Instance.OnQuestsGetted -= OnQuestsGetted;
            
            PlayFabQuestsCtrl.Instance.OnBeginClaimReward -= OnBeginClaimReward;
            PlayFabQuestsCtrl.Instance.OnFinishClaimReward -= OnFinishClaimReward;
        }

        /// <summary>
        /// The recommendation details are ignored; the panel simply activates.
        /// </summary>
        public void ShowPanel(ClaimQuestRewardsRecommendationDetails details)
        {
            Activate();
        }
    }
}
