/*
 * Displays one recommendation: it plays a one-button or two-button animator state, fills the
 * button and recommendation texts, and sets up the ads button for a speed-up item. The ads button
 * is initialized at Awake with whatever callbacks are stored. It is initialized again each time
 * InitializeAdsButton is called and each time AdsCtrl raises OnAdsSettingsGeted.
 */
using System;
using Network;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using Core.Extensions;
using Core;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace UI.UGUI.Recommendations
{
    using UnityEngine;

    public class RecommendationUIPanel : MonoBehaviour
    {
        /// <summary>
        /// Raised from OnEnable. RecommendationsController subscribes its full refresh to it.
        /// </summary>
        public static Action OnPanelActivate;

        /// <summary>
        /// The state hashes are computed once per instance, so the animator is played by hash
        /// rather than by state name.
        /// </summary>
        private readonly int ONE_BUTTON_ANIMATOR_HASH = Animator.StringToHash("OneButtonRecommendation");
        private readonly int TWO_BUTTONS_ANIMATOR_HASH = Animator.StringToHash("TwoButtonsRecommendation");

        [SerializeField] private Text buttonText;
        [SerializeField] private Text recommendationText;
        [SerializeField] private Animator animator;
        [SerializeField] private AdsButton adsButton;

        private Action adsButtonClickCallback;
        private Action<bool> adsShowedCallback;

        public void SetUIInfo(IRecommendationDetails recommendationDetails)
        {
            // A recommendation without a speed-up item uses the one-button layout; otherwise the
            // two-button layout with the ads button is used.
            var animatorHashToPlay = recommendationDetails.SpeedUpItemId == null ? ONE_BUTTON_ANIMATOR_HASH : TWO_BUTTONS_ANIMATOR_HASH;
            animator.Play(animatorHashToPlay);

            TryConfigureAdsButton(recommendationDetails);

            if (buttonText != null)
            {
                buttonText.text = recommendationDetails.ButtonLocalization;
            }

            if (recommendationText != null)
            {
                recommendationText.text = recommendationDetails.RecommendationLocalization;
            }
        }

        /// <summary>
        /// Passes these callbacks to the ads button at once, and again inside OnAdsSettingsGeted
        /// whenever the ads settings arrive.
        /// </summary>
        public void InitializeAdsButton(Action<bool> onAdsShowed, Action onAdsButtonClick = null)
        {
            adsShowedCallback = onAdsShowed;
            adsButtonClickCallback = onAdsButtonClick;
            OnAdsSettingsGeted();
        }

        private void TryConfigureAdsButton(IRecommendationDetails recommendationDetails)
        {
            // Without a speed-up item the ads button keeps its previous configuration.
            if (recommendationDetails.SpeedUpItemId != null)
            {
                adsButton.ConfigureUpgradeSpeedUpAds(recommendationDetails.SpeedUpItemId);
            }
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            OnPanelActivate?.Invoke();
        }

        [UsedImplicitly]
        private void Awake()
        {
            AdsCtrl.OnAdsSettingsGeted += OnAdsSettingsGeted;
            // The callback fields are null until InitializeAdsButton has been called, so this
            // first call forwards nulls.
            OnAdsSettingsGeted();
        }

        private void OnAdsSettingsGeted()
        {
            adsButton.InitializeAdsButton(AdsCtrl.AdsType.UpgradeSpeedUpAds, adsShowedCallback, adsButtonClickCallback);
        }

        private void OnDestroy()
        {
            AdsCtrl.OnAdsSettingsGeted -= OnAdsSettingsGeted;
        }
    }
}
