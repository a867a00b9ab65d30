/*
 * Coordinates the finish board. Initialize passes the start level and experience, along with
 * shared layout spacing, to the earned-experience controller, the unlockable items and the
 * experience bar. It also creates the new-level panel from a prefab and hands it to the
 * controller. Each frame while the controller is calculating, it forwards the displayed level to
 * the bar and opens items at new whole levels.
 */
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
	public class UIFinishBoardProgressLine : MonoBehaviour
	{
		[SerializeField] 
		protected GameObject newLevelCtrlRoot;

		[SerializeField]
		float offsetFromEdges = 50;
		[SerializeField]
		float distanceBetweenLevels = 1000;

		[SerializeField]
		UIFinishBoardEarnedExperienceController earnedExperienceController;
		[SerializeField]
		UIUnlockableItemsController unlockableItemsController;
		[SerializeField]
		UIExperienceBar experienceBar;
		[SerializeField]
		UINewLevelItems newLevelItems;

		[SerializeField]
		bool reinitializeDebug = false;

		int prevDisplayedLevel;

		public void Initialize(int startLevel, int startExperience)
		{
			earnedExperienceController.SetStartParams(startLevel, startExperience);
			unlockableItemsController.Initialize(offsetFromEdges, distanceBetweenLevels, startLevel);
			experienceBar.Initialize(offsetFromEdges, distanceBetweenLevels, startLevel, startExperience);
			prevDisplayedLevel = Mathf.FloorToInt(earnedExperienceController.CurrentDisplayedLevel);

			// The instance starts hidden; the controller activates it on a level-up.
			UINewLevelItems newLevelCtrl = Instantiate(newLevelItems, newLevelCtrlRoot.transform, false);
			earnedExperienceController.newLevelPanel = newLevelCtrl;
			newLevelCtrl.gameObject.SetActive(false);
		}

		void Update()
		{
			// An inspector toggle that reinitializes with level 3 and 4000 points, once per tick
			// of the box.
			if (reinitializeDebug)
			{
				earnedExperienceController.SetStartParams(3,4000);
				experienceBar.Initialize(offsetFromEdges, distanceBetweenLevels, 3,4000);
				reinitializeDebug = false;
			}
			
			if (earnedExperienceController.IsCalculating)
			{
				int newDisplayedLevel = Mathf.FloorToInt(earnedExperienceController.CurrentDisplayedLevel);
				
				// prevDisplayedLevel is set only in Initialize, so this compares against the
				// starting level.
				if (newDisplayedLevel != prevDisplayedLevel)
				{
					unlockableItemsController.OpenLevel(newDisplayedLevel);
				}
			
				experienceBar.UpdateEarnedProgress(earnedExperienceController.CurrentDisplayedLevel);
			}
		}
	}
}
