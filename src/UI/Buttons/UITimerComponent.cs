/*
 * Shows a countdown for an item while its upgrade is in progress. Upgrade start and finish events
 * for this button's id turn the timer on or off. While it is on, Unity's Update calls Refresh
 * every frame to rewrite the remaining time. The event handlers are subscribed in InternalInit and
 * removed in Release.
 */
using Core.Helpers;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Buttons
{
    public class UITimerComponent : UIComponentBase
    {
        [SerializeField] private Text timerText;

        private bool needUpdate;

        public override void Refresh()
        {
            var item = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(Button.Id);
            
            if (!item.IsUnderUpgrade)
            {
                // Refresh turns the timer off by itself once the item is no longer under upgrade,
                // so the per-frame updates stop even without the finish event.
                ActivateUI(false);
                return;
            }

            // Remaining time is measured against the server clock rather than the device clock.
            var getRawTimeFromBank = item.TimeToActivate.Subtract(PlayFabCtrl.ServerTime);
            timerText.SetTextSafe(StringFormatHelper.TimeSpanForGay(getRawTimeFromBank));
        }

        public override void Release()
        {
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgradeStart -= OnItemUpgradeStart;
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded -= OnItemUpgraded;
        }

        protected override void InternalInit()
        {
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgradeStart += OnItemUpgradeStart;
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded += OnItemUpgraded;

            var item = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(Button.Id);

            ActivateUI(item.IsUnderUpgrade);
        }

        protected override void ActivateUI(bool activate)
        {
            timerText.EnableSafe(activate);
            needUpdate = activate;
        }

        private void OnItemUpgradeStart(string itemId)
        {
            if (itemId != Button.Id)
                return;

            ActivateUI(true);
        }

        private void OnItemUpgraded(string itemId)
        {
            if (itemId != Button.Id)
                return;

            ActivateUI(false);
        }

        private void Update()
        {
            if (!needUpdate)
                return;

            Refresh();
        }
    }
}
