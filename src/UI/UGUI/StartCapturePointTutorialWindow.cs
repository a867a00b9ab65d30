/*
 * Tutorial prompt that keeps the callback passed to ShowWindow. Confirm hides the window and runs
 * the callback. Decline hides it, marks the towers-reinforcements tutorial part finished and drops
 * the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class StartCapturePointTutorialWindow : MonoBehaviour
    {
        protected Action onConfirm;

        [Header("Internal"), SerializeField]
        protected Text warningLabel;

        public void OnShowTutorialConfirm()
        {
            HideWindow();
            onConfirm?.Invoke();
        }

        public void OnShowTutorialDecline()
        {
            HideWindow();
            TutorialManager.FinishTutorialPart(TutorialType.TutorialInGameTowersReinforcements);
            onConfirm = null;
        }

        public void ShowWindow(Action action)
        {
            onConfirm = action;
            warningLabel.text = string.Format(Localization.Get("start_water_defence_tutorial_label"), SolleTia.BackEnd.PlayFabUserInfoCtrl.currentLevel + 1);
            gameObject.SetActive(true);
        }

        public void HideWindow()
        {
            gameObject.SetActive(false);
        }
    }
}
