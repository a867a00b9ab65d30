using System;
using System.Collections;
using System.Collections.Generic;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI {
    
    /// <summary>
    /// Manages the different graphic panels that are presented to the user after completing a Workshop 
    /// in order to showcase the produced or rewarded items.
    /// </summary>
    public class WorkshopRewardsPanel : MonoBehaviour {
        //do not remove
        /// <summary>
        /// This graphic element would be activated when there are produced items avaiable for showcasing
        /// </summary>
        [SerializeField] private GameObject producedItemsPanel = null;
        
        //do not remove
        /// <summary>
        /// This graphic element would be activated when there are rewarded items avaiable for showcasing
        /// </summary>
        [SerializeField] private GameObject rewardedItemsPanel = null;

        /// <summary>
        /// Used for parenting the graphic elements of the produced items
        /// </summary>
        [SerializeField] private GameObject producedItemsContainer = null;

        /// <summary>
        /// Used for parenting the graphic elements of the rewarded items
        /// </summary>
        [SerializeField] private GameObject rewardedItemsContainer = null;

        /// <summary>
        /// Current queue with the rewarded and produced items ready for display
        /// </summary>
        private Queue<WorkshopItemReward> rewardedItems = new Queue<WorkshopItemReward>();

        [SerializeField] private RectTransform producedPanelOkButtonTransform;
        [SerializeField] private Text workshopNewLevelText;
        
        [SerializeField] private RectTransform rewardedItemsRectTransfrom;
        [SerializeField] private ScrollRect rewardedItemsScrollRect;

        /// <summary>
        /// A null payload shows nothing and resumes the currency counters straight away.
        /// </summary>
        public void ShowAllRewards(WorkshopRewards rewards) {
            if (rewards == null) {
                EnableCurrencyAutoCounter();
                return;
            }

            // Rewards arriving while a panel is open are added behind the current queue.
            FillRewardsQueue(rewards);

            if (!producedItemsPanel.activeSelf && !rewardedItemsPanel.activeSelf) {
                TryShowNextReward();
            }
        }

        /// <summary>
        /// The current panel must be torn down before the next one is built, or its previews would
        /// stay in the shared containers.
        /// </summary>
        public void OnButtonOkClick() {
            ClearAll();

            TryShowNextReward();
        }

        // *** private class methods ***

        private void Awake() {
            // The subscription is removed in OnDestroy so the static event does not call a
            // destroyed panel.
            PlayFabWorkshopCtrl.OnNewRewardsGranted += ShowAllRewards;
        }

        private void OnDestroy() {
            PlayFabWorkshopCtrl.OnNewRewardsGranted -= ShowAllRewards;
            StopAllCoroutines();
        }
        
        private void FillRewardsQueue(WorkshopRewards rewards) {
            // process produced items (if any)
            if (rewards.ProducedItems != null && rewards.ProducedItems.Length > 0) {
                var rewardedItem = WorkshopRewardsCreator.GetRewardedItem(rewards.ProducedItems);
                this.rewardedItems.Enqueue(rewardedItem);
            }

            // process rewarded items (if any)
            if (rewards.RewardedItems != null && rewards.RewardedItems.Length > 0) {
                foreach (WorkshopRewards.RewardedItemsForLevel rewardedItemsForLevel in rewards.RewardedItems) {
                    var rewardedItem = WorkshopRewardsCreator.GetRewardedItem(rewardedItemsForLevel);
                    this.rewardedItems.Enqueue(rewardedItem);
                }
            }
        }

        /// <summary>
        /// Shows one reward per call. Counters resume only once the queue is empty, which is after
        /// the last OK click.
        /// </summary>
        private void TryShowNextReward() {
            if (rewardedItems.Count > 0) {
                WorkshopItemReward rewardedItem = rewardedItems.Dequeue();

                GameObject rewardedPanelObj = rewardedItem.NewWorkshopLevel != null ? rewardedItemsPanel : producedItemsPanel;
                GameObject rewardedContainerObj = rewardedItem.NewWorkshopLevel != null ? rewardedItemsContainer : producedItemsContainer;
                if (rewardedItem.NewWorkshopLevel != null) {
                    // Displays the stored level plus one.
                    workshopNewLevelText.text = String.Format(Localization.Get("workshop_reached_level", true), rewardedItem.NewWorkshopLevel + 1);
                }
                
                rewardedPanelObj.SetActive(true);
                rewardedItem.CreateGraphics(rewardedContainerObj);
                
                // The layout is rebuilt at once so the scroll position set below applies to the
                // new content size.
                LayoutRebuilder.ForceRebuildLayoutImmediate(rewardedItemsRectTransfrom);
                Canvas.ForceUpdateCanvases();
                rewardedItemsScrollRect.verticalNormalizedPosition = 1;
                // The layout can settle over the next frames, so the scroll to top is repeated
                // each frame until it holds.
                StartCoroutine(ScrollToTopCoroutine());
            } else {
                EnableCurrencyAutoCounter();
            }

            // Keeps the OK button after the previews that were just added to the hierarchy.
            producedPanelOkButtonTransform?.SetAsLastSibling();
        }

        private void ClearAll() {
            producedItemsPanel.SetActive(false);
            rewardedItemsPanel.SetActive(false); 
            
            rewardedItemsContainer.DestroyAllChilds();
            // The scroll coroutine is stopped so it does not keep adjusting the scroll view while
            // the next reward is built.
            StopAllCoroutines();
            // Children whose LayoutElement ignores layout are kept. These are fixed elements of
            // the container, not reward previews.
            producedItemsContainer.DestroyAllChilds(
                gameObject => gameObject.GetComponent<LayoutElement>()?.ignoreLayout ?? false);   
        }

        private IEnumerator ScrollToTopCoroutine() {
            // Ends once the position is within 0.05 of the top, where 1 is the top.
            while (Math.Abs(rewardedItemsScrollRect.verticalNormalizedPosition - 1) > 0.05f) {
                Canvas.ForceUpdateCanvases();
                rewardedItemsScrollRect.verticalNormalizedPosition = 1;
                yield return null;
            }
        }

        private void EnableCurrencyAutoCounter() {
            CurrencyDisplay.EnableAutoCounting(true);
        }
    }
}
