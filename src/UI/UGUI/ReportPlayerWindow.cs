/*
 * Dialog for reporting or endorsing a player. InitReportWindow stores the target and mode, sets
 * the title and rebuilds the option checkboxes. Chat type gets two options, a battle report gets
 * three and an endorsement gets one. OnPressReportPlayerButton counts the checked options and
 * shows an info message if there are none. Otherwise it hides the window and calls ReportPlayer
 * with the count, not which options were chosen.
 */
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using UnityHelpers;

namespace UI.UGUI
{
public class ReportPlayerWindow : MonoBehaviour {
    private bool isReport;
    private string userName;
    private PlayFabFriendsCtrl.ReportType reportType;
    public Text titleLabel;
    public Button sendButton;
    public GameObject progressSpriteObject;
    public GameObject reportOptionsContainer;
    public GameObject checkmarkOptionPrefab;

    public void InitReportWindow(string username, bool isReport, PlayFabFriendsCtrl.ReportType type) 
    {
        // The window is reused, so the send button and progress indicator are reset on every init.
        sendButton.gameObject.SetActive(true);
        progressSpriteObject.SetActive(false);
        this.isReport = isReport;
        this.userName = username;
        this.reportType = type;
        titleLabel.text = isReport ? Localization.Get("reports_window_report_title") : Localization.Get("reports_window_like_title");

        // Options from the previous init are destroyed before the new set is added.
        foreach (Transform child in reportOptionsContainer.GetChildList())
        {
            Destroy(child.gameObject);
        }

        if (reportType == PlayFabFriendsCtrl.ReportType.Chat)
        {
            UIHelper.AddChild(reportOptionsContainer, checkmarkOptionPrefab).GetComponent<CheckMarkOption>().InitWithTitle("reports_window_toxic_behaviour_report");
            UIHelper.AddChild(reportOptionsContainer, checkmarkOptionPrefab).GetComponent<CheckMarkOption>().InitWithTitle("reports_window_spam_report");
            // The early return means Chat always gets these two options, whatever isReport is.
            return;
        }

        if (this.isReport)
        {
            UIHelper.AddChild(reportOptionsContainer, checkmarkOptionPrefab).GetComponent<CheckMarkOption>().InitWithTitle("reports_window_afk_report");
            UIHelper.AddChild(reportOptionsContainer, checkmarkOptionPrefab).GetComponent<CheckMarkOption>().InitWithTitle("reports_window_cheater_report");
            UIHelper.AddChild(reportOptionsContainer, checkmarkOptionPrefab).GetComponent<CheckMarkOption>().InitWithTitle("reports_window_behaviour_report");
        } else
        {
            UIHelper.AddChild(reportOptionsContainer, checkmarkOptionPrefab).GetComponent<CheckMarkOption>().InitWithTitle("reports_window_endorse_report");
        }
    }

    public void OnTapBackground()
    {
        gameObject.SetActive(false);
    }

    public void OnPressReportPlayerButton() {
        int checkedCount = 0;
        foreach (Transform child in reportOptionsContainer.GetChildList())
        {
            CheckMarkOption item = child.gameObject.GetComponent<CheckMarkOption>();
            // Children without a CheckMarkOption are skipped rather than counted.
            if (item != null && item.IsChecked())
            {
                checkedCount++;
            }
        }

        if (checkedCount == 0)
        {
            NotificationViewManager.ShowInfoWindow(Localization.Get("reports_window_no_selected_option_message"), null, null);
            return;
        }
        gameObject.SetActive(false);

        // The type sent comes from the current game status, Battle in game or finish state and
        // Chat otherwise; the stored reportType only chooses which options were built.
        PlayFabFriendsCtrl.ReportType currentReportType = ((Core.Client.StatusManager.IsInGameState || Core.Client.StatusManager.IsInFinishGameState) ? PlayFabFriendsCtrl.ReportType.Battle : PlayFabFriendsCtrl.ReportType.Chat);
        PlayFabFriendsCtrl.ReportPlayer(this.userName, checkedCount, this.isReport, currentReportType);
    }
}
}
