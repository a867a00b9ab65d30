/*
 * Panel that appears only while a tutorial is active. On the passed callback it refreshes user
 * info, finishes any tutorial part still in progress and returns to the menu.
 */
using Core;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;

namespace Assets.Scripts.UI.Options
{
    public class UITutorialFastFinishPanel : MonoBehaviour
    {
        void Awake()
        {
            // Checked once, in Awake.
            gameObject.SetActive(TutorialManager.TutorialIsActive);
        }

        public void OnTutorialPassed()
        {
            PlayFabUserInfoCtrl.UpdateUserInfo(null, true);
            if (TutorialManager.IsTutorialInProgress())
            {
                TutorialManager.FinishTutorialPart(false);
            }
            Core.Client.ClientController.ExitToMenu();
        }
    }
}
