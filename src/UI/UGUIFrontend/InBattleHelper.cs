/*
 * Shows an in-battle hint object for low-level players after a period with no tutorial.
 * isAbleUpdate starts false and becomes true only when the tutorials controller finds nothing
 * suitable. That moment also starts the timer. A raised tutorial hides the hint and pauses the
 * timer. Players above maxHelpLevel get the component disabled and the hint hidden.
 */
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUIFrontend
{
    /// <summary>
    /// Подсказки в битве.
    /// </summary>
    public class InBattleHelper : MonoBehaviour
    {
        [SerializeField] private int maxHelpLevel = 5;
        [SerializeField] private float timeBetweenUpdates = 5;

        [SerializeField] private GameObject helperObject = null;

        private float nextHelpTime;

        [SerializeField] private DynamicTutorialsController tutorialsController = null;

        [SerializeField] private Button selfButton;

        private bool isAbleUpdate;

        private void Awake()
        {
            tutorialsController.OnRaiseAnyTutorial += OnRaiseAnyTutorial;
            tutorialsController.OnNotFindSuitableTutorial += OnNotFindSuitableTutorial;

            //if this is "old" user -- skip script
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
        }

        private void OnUpdateReadOnlyData()
        {
            // Setting enabled stops or resumes Update, so the level check here can also turn the
            // helper back on.
            enabled = PlayFabUserInfoCtrl.currentLevel <= maxHelpLevel;

            if (!enabled)
            {
                helperObject.SetActive(false);
            }
        }
        private void OnNotFindSuitableTutorial()
        {
            // Arms the timer for timeBetweenUpdates seconds from now and hides any visible hint.
            isAbleUpdate = true;
            nextHelpTime = Time.time + timeBetweenUpdates;
            helperObject.SetActive(false);
        }

        private void OnDestroy()
        {
            tutorialsController.OnRaiseAnyTutorial -= OnRaiseAnyTutorial;
            tutorialsController.OnNotFindSuitableTutorial -= OnNotFindSuitableTutorial;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateReadOnlyData;
        }

        private void OnRaiseAnyTutorial()
        {
            isAbleUpdate = false;
            helperObject.SetActive(false);
        }

        private void Update()
        {
            // The hint logic runs only for a low level, an active and interactable button, and
            // after a "no suitable tutorial" signal.
            if (PlayFabUserInfoCtrl.currentLevel > maxHelpLevel || !selfButton.interactable || !selfButton.gameObject.activeSelf || !isAbleUpdate)
            {
                return;
            }

            // Any click restarts the wait and hides the hint.
            if (Input.GetMouseButtonDown(0))
                OnNotFindSuitableTutorial();

            if (Time.time > nextHelpTime)
            {
                if (WindowManager.GetLastPanelType() == PanelType.MatchGamePanel)
                {
                    // Once the hint is shown, the next check is pushed far ahead so it stays up
                    // without being re-triggered.
                    nextHelpTime = Time.time + 9001f;
                    helperObject.SetActive(true);
                }
                else
                {
                    // Outside the match panel, the check is retried after another interval.
                    nextHelpTime = Time.time + timeBetweenUpdates;
                }
            }
        }
    }
}
