/*
 * Drives a rewarded-ad button. It listens to AdsCtrl's static update events and reflects the
 * current ad availability in the button's interactable state and its label. On click it asks
 * AdsCtrl to show a rewarded ad, passing a parameter object that holds the ad type and an optional
 * target id. InitializeAdsButton must run first to set the type, text and callbacks; the Configure
 * methods then replace the parameter with one that also carries an item id, index or instance id.
 * The ad result path and the click path that requests an ad both end by refreshing the button
 * state.
 */
using System;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class AdsButton : MonoBehaviour
    {
        [SerializeField]
        protected Text adsInfoText;

        [SerializeField]
        protected GameObject progressionObject;

        [SerializeField]
        private Image adsIcon;

        /// <summary>
        /// Found in Awake on this object or, failing that, on a child. Awake runs before OnEnable,
        /// so UpdateButtonState can already use it.
        /// </summary>
        protected Button selfButtton;

        protected string savedCommonButtonText;

        private Action<bool> savedAdsCallback;

        private Action savedClickShowAdsCallback;

        private BoolDelegate savedDelegate;

        private AdsCtrl.AdsType savedAdsType;

        /// <summary>
        /// Rebuilt by InitializeAdsButton and by each Configure method, so only the identifier from
        /// the most recent call is sent.
        /// </summary>
        private AdsFunctionParameter functionalParameter;

        #region Unity events
        [UsedImplicitly]
        private void Awake()
        {
            // Both static events lead to UpdateButtonState. They are removed in OnDestroy so the
            // static delegates stop calling into this component.
            AdsCtrl.OnUpdateAdsInfo += UpdateButtonState;
            AdsCtrl.OnAdsSettingsGeted += UpdateButtonState;

            InitializeButton();
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            AdsCtrl.OnUpdateAdsInfo -= UpdateButtonState;
            AdsCtrl.OnAdsSettingsGeted -= UpdateButtonState;
            // Late calls, such as an ad result arriving through savedAdsCallback after
            // destruction, then return early in UpdateButtonState.
            destroyed = true;
        }

        [UsedImplicitly]
        private void OnEnable() => UpdateButtonState();
        #endregion

        /// <summary>
        /// False when the condition added through AddConditionForButton blocked the click, true
        /// when an ad was requested.
        /// </summary>
        public bool LastConditionCheckResult { get; private set; }

        protected bool destroyed;

        public void InitializeAdsButton(AdsCtrl.AdsType adsType, Action<bool> showAdsCallback, Action onClickShowAdsCallback = null)
        {
            savedAdsType = adsType;
            savedClickShowAdsCallback = onClickShowAdsCallback;
            savedCommonButtonText = adsType.GetCommonAdsDescription();
            // Wraps the caller's callback so the button always re-reads availability after an ad
            // result, whether or not a callback was given.
            savedAdsCallback = result => {
                showAdsCallback?.Invoke(result);
                UpdateButtonState();
            };
            functionalParameter = new AdsFunctionParameter();
            // Concatenating with an empty string turns the enum value into its member name.
            functionalParameter.Type = "" + adsType;

            UpdateButtonState();
        }

        /// <summary>
        /// A null delegate, the default, lets every click show the ad; a later call replaces the
        /// earlier condition.
        /// </summary>
        public void AddConditionForButton(BoolDelegate newDelegate) => savedDelegate = newDelegate;

        /// <summary>
        /// Call after InitializeAdsButton: each Configure method copies savedAdsType into the new
        /// parameter.
        /// </summary>
        public void ConfigureUpgradeSpeedUpAds(string itemId)
        {
            SetItemId(itemId);
        }

        public void ConfigureQuestAddProgressAds(string questId)
        {
            SetItemId(questId);
        }

        public void ConfigureWorkshopSpeedUpAds(int itemIndex)
        {
            SetItemIndex(itemIndex);
        }

        public void ConfigureChestSpeedUpAds(string itemInstanceId) => SetItemInstanceId(itemInstanceId);

        public void SetActive(bool value)
        {
            gameObject.SetActiveSafe(value);
            UpdateButtonState();
        }

        public void SetInteractable(bool value) => selfButtton.InteractableSafe(value);

        public delegate bool BoolDelegate();


        public void UpdateButtonState()
        {
            if (destroyed)
            {
                return;
            }
            // Availability is not read until settings arrive; OnAdsSettingsGeted calls this method
            // again once they do.
            if (AdsCtrl.IsAdsSettingsGeted == false)
            {
                return;
            }

            ShowAdsAvailability adsAvailability = AdsCtrl.AdsAvailability;
            UpdateButtonStateWithAvailability(adsAvailability);
        }

        /// <summary>
        /// The button is clickable only when availability is Available; a Waiting state keeps the
        /// common text but stays non-interactable. The label is optional.
        /// </summary>
        protected virtual void UpdateButtonStateWithAvailability(ShowAdsAvailability adsAvailability)
        {
            progressionObject.SetActiveSafe(false);
            selfButtton.InteractableSafe(adsAvailability.Available());

            Text adsText = adsInfoText;
            if (adsText != null)
            {
                if (adsAvailability.NotAvailable())
                {
                    adsText.text = Localization.Get("advertisement_not_available");
                }
                else if (adsAvailability.NeedMoreAttempts())
                {
                    // Example: with three battles left, the localized format receives 3 as its
                    // first argument.
                    adsText.text = string.Format(Localization.Get("advertisement_fights_required"), AdsCtrl.BattlesLeftCount);
                }
                else
                {
                    adsText.text = savedCommonButtonText;
                }

            }
        }

        private void OnButtonClick()
        {
            // A failed condition skips the ad but still runs the click callback, so the caller can
            // react to the blocked click.
            if (savedDelegate != null && !savedDelegate())
            {
                LastConditionCheckResult = false;

                savedClickShowAdsCallback?.Invoke();
            }
            else
            {
                LastConditionCheckResult = true;
                AdsCtrl.ShowRewardedAds(functionalParameter, savedAdsCallback);

                savedClickShowAdsCallback?.Invoke();

                // Refreshes right away as well; savedAdsCallback refreshes again when the result
                // comes back.
                UpdateButtonState();
            }
        }

        private void InitializeButton()
        {
            ColorBlock cb = ColorBlock.defaultColorBlock;
            // Copying the normal colour into the disabled slot keeps a non-interactable button
            // looking the same; only whether it can be clicked changes.
            cb.disabledColor = cb.normalColor;
            selfButtton = GetComponent<Button>();
            if (selfButtton == null)
                selfButtton = GetComponentInChildren<Button>();

            selfButtton.onClick.AddListener(OnButtonClick);
            selfButtton.colors = cb;
        }

        private void SetItemId(string itemId)
        {
            functionalParameter = new AdsFunctionParameter();
            functionalParameter.Type = "" + savedAdsType;
            functionalParameter.ItemId = itemId;
        }
        private void SetItemIndex(int itemIndex)
        {
            functionalParameter = new AdsFunctionParameter();
            functionalParameter.Type = "" + savedAdsType;
            functionalParameter.ItemIndex = itemIndex;
        }

        private void SetItemInstanceId(string itemInstanceId)
        {
            functionalParameter = new AdsFunctionParameter();
            functionalParameter.Type = "" + savedAdsType;
            functionalParameter.ItemInstanceId = itemInstanceId;
        }
    }
}
