/*
 * Cycles through recommendations on a single UI panel. Init builds the list from the serialized
 * panel infos and sorts it. UpdateRecommendations clears all shown flags and displays the first
 * recommendation that can be shown. While the player is logged in and the panel is active,
 * LateUpdate switches to the next unshown one every changeTimeInterval seconds. Backend events,
 * panel activation, a shown recommendation and a successful ad all restart the cycle through
 * UpdateRecommendations.
 */
namespace UI.UGUI.Recommendations
{
    using System.Collections.Generic;
    using SolleTia.BackEnd;
    using UnityEngine;

    public class RecommendationsController : MonoBehaviour
    {
        [SerializeField] private RecommendationPanelInfo[] recommendationPanels = new RecommendationPanelInfo[0];
        [SerializeField] private RecommendationUIPanel recommendationUiPanel;
        [SerializeField] private RectTransform reminderObject;

        [SerializeField] private float changeTimeInterval;

        private List<IRecommendation<IRecommendationDetails>> recommendations =
            new List<IRecommendation<IRecommendationDetails>>();

        private IRecommendation<IRecommendationDetails> targetRecommendation;

        /// <summary>
        /// Seconds accumulated while the panel is active, reset by each switch and by every full
        /// refresh.
        /// </summary>
        private float currentPastTime;

        /// <summary>
        /// Stays false until the first UpdateRecommendations, so rotation starts only after some
        /// event or panel activation has run a refresh.
        /// </summary>
        private bool needUpdate;

        public void OnRecommendationButtonClick()
        {
            // Once the recommendation reports that it was shown, OnRecommendationShowed runs a
            // full refresh.
            targetRecommendation?.ShowRecommendation(OnRecommendationShowed);
        }

        private void SetReminderPosition(Vector2? reminderPosition)
        {
            if (reminderPosition.HasValue)
            {
                reminderObject.gameObject.SetActive(true);
                reminderObject.localPosition = reminderPosition.Value;
            }
            else
            {
                reminderObject.gameObject.SetActive(false);
            }
        }


        private void Start()
        {
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            RecommendationUIPanel.OnPanelActivate += UpdateRecommendations;

            PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated += UpdateRecommendations;
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded += OnAnyItemUpgraded;
            PlayFabChestsCtrl.onChestsUpdate += OnChestsUpdate;
            // The quests controller may not exist at Start, so the handler is attached only when
            // it does. OnDestroy checks again before detaching.
            if (PlayFabQuestsCtrl.Instance != null)
            {
                PlayFabQuestsCtrl.Instance.OnFinishClaimReward += UpdateRecommendations;
            }

            // Init runs after the subscriptions, and it passes ShowAdsCallback to the panel's ads
            // button.
            Init();
        }

        private void OnLogOut()
        {
            targetRecommendation = null;
        }

        private void OnDestroy()
        {
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            RecommendationUIPanel.OnPanelActivate -= UpdateRecommendations;

            PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated -= UpdateRecommendations;
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded -= OnAnyItemUpgraded;
            PlayFabChestsCtrl.onChestsUpdate -= OnChestsUpdate;
            if (PlayFabQuestsCtrl.Instance != null)
            {
                PlayFabQuestsCtrl.Instance.OnFinishClaimReward -= UpdateRecommendations;
            }
        }

        private void OnChestsUpdate(bool b)
        {
            UpdateRecommendations();
        }
        private void OnAnyItemUpgraded(string itemId)
        {
            UpdateRecommendations();
        }

        private void LateUpdate()
        {
            if (!needUpdate)
            {
                return;
            }

            if (!PlayFabCtrl.IsLogged)
            {
                return;
            }

            if (!recommendationUiPanel.gameObject.activeSelf)
            {
                return;
            }

            currentPastTime += Time.deltaTime;
            // With an interval of 5, the switch happens on the first frame after more than 5 s of
            // active, logged-in time.
            if (currentPastTime > changeTimeInterval)
            {
                currentPastTime = 0;
                ShowNextRecomendation();
            }
        }

        private void ResetTimer()
        {
            currentPastTime = 0;
        }

        private void Init()
        {
            recommendations.InitializeRecommendations(recommendationPanels);
            recommendations.SortRecommendations();
            recommendationUiPanel.InitializeAdsButton(ShowAdsCallback);
        }

        private void ShowAdsCallback(bool result)
        {
            if (result)
            {
                // Only a successful ad updates the target's panel and restarts the cycle.
                targetRecommendation?.UpdateTargetPanel();
                UpdateRecommendations();
            }
        }

        /// <summary>
        /// The steps are: hide the reminder, reset the timer and all shown flags, mark the first
        /// showable recommendation in sorted order as shown, and push it to the UI. If none can be
        /// shown, the target stays null and the panel keeps its old content.
        /// </summary>
        private void UpdateRecommendations()
        {
            needUpdate = true;
            SetReminderPosition(null);
            ClearRecommendationsInfo();
            FindAndShowRecomendation();
            ConfigureRecomendationUI(targetRecommendation);
        }

        /// <summary>
        /// When every showable recommendation has been shown, a full refresh starts over from the
        /// first. With A, B and C showable, the display runs A, B, C, then A again.
        /// </summary>
        private void ShowNextRecomendation()
        {
            FindAndShowNotShowedRecomendation();

            if (targetRecommendation == null)
            {
                UpdateRecommendations();
                return;
            }

            ConfigureRecomendationUI(targetRecommendation);
        }

        private void FindAndShowRecomendation()
        {
            foreach (var recommendation in recommendations)
            {
                if (recommendation.CanShowRecommendation())
                {
                    targetRecommendation = recommendation;
                    targetRecommendation.Showed = true;
                    return;
                }
            }
        }

        private void FindAndShowNotShowedRecomendation()
        {
            // Cleared first so that finding nothing leaves null, which ShowNextRecomendation
            // treats as the end of the cycle.
            targetRecommendation = null;

            foreach (var recommendation in recommendations)
            {
                if (!recommendation.Showed && recommendation.CanShowRecommendation())
                {
                    targetRecommendation = recommendation;
                    targetRecommendation.Showed = true;
                    return;
                }
            }
        }

        private void ConfigureRecomendationUI(IRecommendation<IRecommendationDetails> recommendation)
        {
            if (recommendation == null)
            {
                return;
            }

            recommendationUiPanel.SetUIInfo(recommendation.RecommendationDetails);
        }

        private void ClearRecommendationsInfo()
        {
            ResetTimer();
            targetRecommendation = null;

            foreach (var recommendation in recommendations)
            {
                recommendation.Showed = false;
            }
        }

        private void OnRecommendationShowed()
        {
            UpdateRecommendations();
        }

    }
}
