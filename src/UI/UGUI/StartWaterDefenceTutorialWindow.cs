/*
 * A window the window manager can queue that offers the water defence schematic tutorial.
 * ShowState asks for it when the player level is at least 11 and that tutorial part is not passed.
 * Confirm hides the window and loads the schematic scene. Decline hides it and marks the part
 * finished. HideWindow notifies the manager through onWindowClose.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Core.ScenesManagment;

namespace UI.UGUI
{
	public class StartWaterDefenceTutorialWindow : MonoBehaviour, IManageableWindow
	{
	    [Header("IManageableWindow settings"), SerializeField]
	    protected string windowId;
	    [SerializeField]
	    protected WindowShowMoment showMoment;
	    [SerializeField]
	    protected int windowPriority;
	    [SerializeField]
	    protected int maxWindowsStackSizeToShow;
	    protected Action<IManageableWindow> onWindowClose;

		[Header("Internal") ,SerializeField]
		protected Text warningLabel;

		public void OnShowWaterDefenceTutorialConfirm()
		{
            // The window is hidden and the manager notified before the scene load starts.
            HideWindow();
			Core.Client.ScenesManager.LoadScene(SceneType.TutorialWaterDefenceSchematic);
		}

		public void OnShowWaterDefenceTutorialDecline()
		{
            HideWindow();
			TutorialManager.FinishTutorialPart(TutorialType.TutorialGameModeWaterDefenseSchematic);
		}

        #region IWindowManager implementation
	    public string WindowId
	    {
	        get
	        {
	            return windowId;
	        }
	    }

	    public WindowShowMoment ShowMoment
	    {
	        get
	        {
	            return showMoment;
	        }
	    }

	    public int WindowPriority
	    {
	        get
	        {
	            return windowPriority;
	        }
	    }

	    public int MaxWindowsStackSizeToShow
	    {
	        get
	        {
	            return maxWindowsStackSizeToShow;
	        }
	    }

	    public Action<IManageableWindow> OnWindowClose
	    {
	        get
	        {
	            return onWindowClose;
	        }
	        set
	        {
	            onWindowClose = value;
	        }
	    }

	    public WindowShowState ShowState
	    {
	        get
	        {
                // Example: at currentLevel 10 the window is not shown; at 11 it is, if the part is
                // still not passed.
                if (SolleTia.BackEnd.PlayFabUserInfoCtrl.currentLevel >= 11 && TutorialManager.IsTutorialPartNotPassed(TutorialType.TutorialGameModeWaterDefenseSchematic))
                {
                    return WindowShowState.ShouldBeShown;
                }

                return WindowShowState.ShouldBeNotShown;
            }
	    }

	    public void ShowWindow()
	    {
            gameObject.SetActive(true);
            // The label shows the next level, so currentLevel 11 displays 12.
            warningLabel.text = string.Format(Localization.Get("start_water_defence_tutorial_label"), SolleTia.BackEnd.PlayFabUserInfoCtrl.currentLevel + 1);
        }

	    public void HideWindow()
	    {
            gameObject.SetActive(false);
            onWindowClose?.Invoke(this);
        }
        #endregion
	}
}
