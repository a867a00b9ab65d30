/*
 * Drives the quests entry button. The button is enabled by player level, a warning marker appears
 * when more quests exist than the count the player last saw, and a badge shows how many quests are
 * finished. The seen count is kept in PlayerPrefs and updated when the quests panel closes. The
 * display refreshes on the controller's quests event, once in Awake, and after the panel closes.
 * Opening the panel can also raise the reward step of the pass-quests tutorial.
 */
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class QuestsBlockButton : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key holding the number of quests the player has already seen.
        /// </summary>
        private const string LastQuestsCount = "LastQuestsCount";
    
        #region Serialize fields
    
        [SerializeField]
        private Button selfButton;

        [SerializeField]
        private GameObject questWarningBlock;        
        [SerializeField]
        private GameObject questsReadyBlock;
        [SerializeField]
        private Text questsReadCountText;

        [SerializeField]
        private QuestsPanel questPanel;
        
        #endregion

        #region Private variables

        /// <summary>
        /// Stays 0 when nothing is saved, so any quests on first launch trigger the warning marker.
        /// </summary>
        private int lastQuestsCount;

        #endregion
    
        #region MonoBehaviour methods
        
        private void Awake()
        {
            PlayFabQuestsCtrl.Instance.OnQuestsGetted += OnQuestsGetted;

            if (PlayerPrefs.HasKey(LastQuestsCount))
            {
                lastQuestsCount = PlayerPrefs.GetInt(LastQuestsCount);
            }

            questPanel.OnPanelClosed += OnQuestsPanelClosed;

            // Runs once right away so the button reflects quest data that was loaded before the
            // subscription.
            OnQuestsGetted();
        }

        private void OnDestroy()
        {
            if (PlayFabQuestsCtrl.Instance != null)
            {
                PlayFabQuestsCtrl.Instance.OnQuestsGetted -= OnQuestsGetted;
            }
            
            questPanel.OnPanelClosed -= OnQuestsPanelClosed;
        }
        
        #endregion

        #region Private methods
        
        private void OnQuestsGetted()
        {
            questWarningBlock.SetActive(false);
            questsReadyBlock.SetActive(false);
            // Without quest data, the button is disabled and both markers stay hidden.
            if (PlayFabQuestsCtrl.Instance.InGameQuestsInfo?.quests == null)
            {
                selfButton.interactable = false;
                return;
            }
            
            selfButton.interactable = PlayFabUserInfoCtrl.currentLevel >= PlayFabQuestsCtrl.Instance.LevelToActivateQuests;

            // For example, a seen count of 3 with 5 quests turns the warning on. It clears only
            // after the panel closes and stores 5.
            if (lastQuestsCount < PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests.Length)
            {
                questWarningBlock.SetActive(true);;
            }

            var readyQuestsCount = 0;
            foreach (var quest in PlayFabQuestsCtrl.Instance.InGameQuestsInfo?.quests)
            {
                if (quest.IsFinished())
                {
                    readyQuestsCount++;
                }
            }
            questsReadyBlock.SetActive(readyQuestsCount > 0);
            questsReadCountText.text = readyQuestsCount.ToString();
        }

        #endregion

        #region Public methods

        public void OpenQuestPanel()
        {
            if (PlayFabQuestsCtrl.Instance.InGameQuestsInfo?.quests == null)
            {
                return;
            }

            questPanel.Activate();
            
            var tutorial = DynamicTutorialsController.Instance.GetTutorialByType(DynamicTutorialType.PassQuestsTutorial);
            if (tutorial != null)
            {
                // Any running tutorial is stopped on opening. The reward step is raised only for
                // an incomplete tutorial whose first quest is already finished.
                DynamicTutorialsController.Instance.StopAllTutorials();
                if (!tutorial.StateInfo.isCompleted 
                    && PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests != null
                    && PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests.Length > 0 
                    && PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests[0].IsFinished())
                {
                    DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.PassQuestsTutorial, DynamicTutorialStepType.AccceptQuestReward, false);
                }
            }

            // This saves the unchanged seen count; the new count is stored only when the panel
            // closes.
            PlayerPrefs.SetInt(LastQuestsCount, lastQuestsCount);
        }
        #endregion

        private void OnQuestsPanelClosed()
        {
            // Closing the panel always finishes the pass-quests tutorial, then records the current
            // quest count as seen and refreshes the button.
            DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.PassQuestsTutorial, false);
            if (PlayFabQuestsCtrl.Instance?.InGameQuestsInfo?.quests != null)
            {
                lastQuestsCount = PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests.Length;
                PlayerPrefs.SetInt(LastQuestsCount, lastQuestsCount);
            }
            OnQuestsGetted();
        }
    }
}
