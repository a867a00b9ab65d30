/*
 * Keeps one label per currency code in step with the player's balances from PlayFabUserInfoCtrl.
 * UpdateCurrency gives each label a new target and either writes it at once or restarts its
 * counting clock, and Update then moves the shown value toward the target every frame until they
 * match. Showed, Transparent and ActiveteBuyCurrencyButtons act on the most recently awakened
 * instance and do nothing when there is none, while the auto counting switch is shared by every
 * instance.
 */
using System;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// The player's currency balances in the lobby header. The labels follow the balances when
    /// they change (while automaticUpdate is on); with auto counting on, a label counts up or down
    /// to the new balance over countingDuration seconds, otherwise it jumps.
    /// </summary>
    public class CurrencyDisplay : MonoBehaviour
    {
        [Serializable]
        public class CurrencyLabel
        {
            public string currencyCode;
            public Text label;
            /// <summary>
            /// The number the label shows; the frame loop skips a label once this equals
            /// targetValue.
            /// </summary>
            [NonSerialized] public int shownValue;
            [NonSerialized] public int targetValue;
            /// <summary>
            /// Where the current count began, taken from the shown value, so a balance change in
            /// the middle of a count carries on from the displayed number instead of jumping back.
            /// </summary>
            [NonSerialized] public float startValue;
            [NonSerialized] public float countingTime;
        }

        [SerializeField] private CurrencyLabel[] currencies = new CurrencyLabel[0];
        [SerializeField] private GameObject[] buyCurrencyButtons = new GameObject[0];
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private float countingDuration = 1f;

        public bool automaticUpdate = true;

        /// <summary>
        /// Static, so one call to EnableAutoCounting sets counting for every header instance.
        /// </summary>
        private static bool autoCounting;

        public static CurrencyDisplay This { get; private set; }

        public static bool Showed
        {
            set
            {
                if (This != null)
                {
                    This.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// A transparent header is invisible and lets taps through.
        /// </summary>
        public static bool Transparent
        {
            set
            {
                if (This != null && This.canvasGroup != null)
                {
                    This.canvasGroup.alpha = value ? 0f : 1f;
                    This.canvasGroup.blocksRaycasts = !value;
                }
            }
        }

        public static void EnableAutoCounting(bool enable)
        {
            autoCounting = enable;
        }

        public static void ActiveteBuyCurrencyButtons(bool active)
        {
            if (This == null)
            {
                return;
            }
            foreach (var button in This.buyCurrencyButtons)
            {
                if (button != null)
                {
                    button.SetActive(active);
                }
            }
        }

        /// <summary>
        /// Reads the balances; animated counts to them when auto counting is on.
        /// </summary>
        public void UpdateCurrency(bool animated)
        {
            foreach (var currency in currencies)
            {
                currency.targetValue = PlayFabUserInfoCtrl.GetCurrency(currency.currencyCode);
                // countingDuration must be positive here because Update divides by it; zero or
                // less makes every change jump.
                if (animated && autoCounting && countingDuration > 0f)
                {
                    currency.startValue = currency.shownValue;
                    currency.countingTime = 0f;
                }
                else
                {
                    SetShown(currency, currency.targetValue);
                }
            }
        }

        private void Awake()
        {
            This = this;
            PlayFabUserInfoCtrl.onUpdateCurrency += OnUpdateCurrency;
            // Writes the balances without animation, so the header opens on the current amounts
            // rather than counting up from zero.
            UpdateCurrency(false);
        }

        private void OnDestroy()
        {
            PlayFabUserInfoCtrl.onUpdateCurrency -= OnUpdateCurrency;
            if (This == this)
            {
                This = null;
            }
        }

        private void OnUpdateCurrency()
        {
            // With automaticUpdate off the labels keep their old values until UpdateCurrency is
            // called directly.
            if (automaticUpdate)
            {
                UpdateCurrency(true);
            }
        }

        private void Update()
        {
            foreach (var currency in currencies)
            {
                if (currency.shownValue == currency.targetValue)
                {
                    continue;
                }
                // Scaled frame time, so a time scale of zero holds the count. Example: shown 100,
                // new target 160, duration 1: after 0.5 s t is 0.5 and the label shows 130; at t =
                // 1 Lerp returns 160 exactly and counting stops.
                currency.countingTime += Time.deltaTime;
                var t = Mathf.Clamp01(currency.countingTime / countingDuration);
                SetShown(currency, Mathf.RoundToInt(Mathf.Lerp(currency.startValue, currency.targetValue, t)));
            }
        }

        private static void SetShown(CurrencyLabel currency, int value)
        {
            currency.shownValue = value;
            if (currency.label != null)
            {
                currency.label.text = value.ToString();
            }
        }
    }
}
