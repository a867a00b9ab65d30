/*
 * Lobby shortcut that opens the workshop on its chips tab. Every frame, it shows either a ready
 * indicator with a count or a countdown to the nearest item. During a tutorial it hides both. The
 * button stays disabled until the player's level reaches the workshop's Enabled setting.
 */
using System;
using Core.Helpers;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
namespace UI.UGUI
{
    public class WorkshopLobbyButton : MonoBehaviour
    {
        [SerializeField]
        private Text timerValue;

        [SerializeField]
        private GameObject readyIndicator;
        [SerializeField]
        private Text readyItemsCount;
        [SerializeField]
        private Button mainButton;

        public void OnClick()
        {
            WindowManager.GetWindow<WorkshopPanel>().ShowMainPanel(WorkshopShowOption.Chips);
        }

        void Awake()
        {
            DisableAll();
        }

        void LateUpdate()
        {
            if (TutorialManager.IsTutorialInProgress())
            {
                DisableAll();
                return;
            }

            // With Enabled 5, level 4 gives 5 >= 5, so the button stays disabled. Level 5 gives 5
            // >= 6, which is false, so the button is enabled.
            if (PlayFabWorkshopCtrl.Settings.Enabled >=
                PlayFabUserInfoCtrl.currentLevel + 1)
            {
                DisableAll();
                mainButton.InteractableSafe(false);
                return;
            }
            else
                mainButton.InteractableSafe(true);

            UpdateButtonState();
        }

        private void UpdateButtonState()
        {
            if (PlayFabWorkshopCtrl.HasReadyItems())
            {
                // The timer is hidden when the indicator first appears. Later frames only rewrite
                // the count.
                if (!readyIndicator.activeSelf)
                {
                    readyIndicator.SetActiveSafe(true);
                    timerValue.EnableSafe(false);
                }
                // The count is written every frame, so it follows the number of ready items.
                readyItemsCount.text = PlayFabWorkshopCtrl.ReadyItemsCount().ToString();
            }
            else
            {
                // Both parts start hidden. When no nearest item or no ready time exists, the
                // method returns with both hidden.
                DisableAll();
                var nearestProducedItemInfo = WorkshopPanel.GetNearestProducedItemInfo();

                if (nearestProducedItemInfo?.InProductionItemInfo.ReadyTime == null)
                    return;

                timerValue.EnableSafe(true);

                var productionEndTime = nearestProducedItemInfo.InProductionItemInfo.ReadyTime.Value.ToDateTimeFromJavaMilliseconds();
                DateTime serverTime = PlayFabCtrl.ServerTime;

                var isProduced = serverTime >= productionEndTime;

                if (!isProduced)
                {
                    var timeSpan = productionEndTime - serverTime;
                    timerValue.text = StringFormatHelper.TimeSpanForGay(timeSpan, false, 2);
                }

                else
                {

                    // If the nearest item has passed its ready time before the server reports it
                    // as ready, the ready indicator is shown; the count follows once it does.
                    readyIndicator.SetActiveSafe(true);
                    timerValue.EnableSafe(false);
                }
            }
        }

        private void DisableAll()
        {
            readyIndicator.SetActiveSafe(false);
            timerValue.EnableSafe(false);
        }
    }
}
