/*
 * Animates the earned experience label from a start level and points toward the current backend
 * values, which are polled every frame. Progress is a fractional level, lerped over
 * showEarnedExperienceTime of unscaled time. At each whole-level crossing it snaps to the integer,
 * pauses, and shows newLevelPanel after 1.5 s; NewLevelOkButtonPress resumes. SetStartParams must
 * run first, and the debug flag swaps in inspector values.
 */
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Assets.Scripts.UI.ResultScreen
{
	public class UIFinishBoardEarnedExperienceController : MonoBehaviour
	{
		[SerializeField]
		private Text experienceLabel;
		
		[SerializeField]
		float showEarnedExperienceTime = 2.0f;
		
		[SerializeField]
		public UINewLevelItems newLevelPanel;
		public bool externalPause;

		private bool _paused;

		int previousDisplayedLevel = -1;
		float currentExperience;
		
		float showingTime;
		int startLevel;

		int startExperience;
		int tagetLevel;
		int targetExperience;

		[SerializeField]
		int debugTagetLevel;

		[SerializeField]
		int debugTargetExperience;

		[SerializeField]
		bool debug;

		public float CurrentDisplayedLevel { get; private set; }
		public bool IsCalculating { get; private set; }
		/// <summary>
		/// externalPause does not stop label updates; it only freezes showingTime.
		/// </summary>
		public bool IsPaused => _paused || externalPause;
		private int CurrentLevel => debug ? debugTagetLevel : PlayFabUserInfoCtrl.currentLevel;
		private int CurrentLevelPoints => debug ? debugTargetExperience : PlayFabUserInfoCtrl.currentLevelPoints;


		float targetProgress;
		float startProgress;

		public void SetStartParams(int level, int experience)
		{
			// Setting the target equal to the start means no animation begins until the polled
			// values differ.
			CurrentDisplayedLevel = startLevel = tagetLevel = level;
			startExperience = targetExperience = experience;
		}

		void Update()
		{
			// A new segment starts from the previous target, not from the currently displayed
			// position.
			if(tagetLevel != CurrentLevel || targetExperience != CurrentLevelPoints)
			{
				startExperience = targetExperience;
				startLevel = tagetLevel;

				tagetLevel = CurrentLevel;
				targetExperience = CurrentLevelPoints;

				showingTime = 0;

				// For example, level 3 with 400 of 1000 points gives 3.4.
				startProgress = (float)startExperience / (float)PlayFabUserInfoCtrl.LevelPointsToLevel(startLevel + 1) + (float)startLevel;
				targetProgress = (float)targetExperience / (float)PlayFabUserInfoCtrl.LevelPointsToLevel(tagetLevel + 1) + (float)tagetLevel;
			}

			if(startLevel >= PlayFabUserInfoCtrl.maxLevel)
			{
				experienceLabel.enabled = false;
				return;
			}
			
			if (_paused) return;

			// Once showingTime passes showEarnedExperienceTime, Lerp clamps at targetProgress.
			CurrentDisplayedLevel = Mathf.Lerp(startProgress, targetProgress, showingTime / showEarnedExperienceTime);
			
			int level = Mathf.FloorToInt(CurrentDisplayedLevel);

			int levelPoints = PlayFabUserInfoCtrl.LevelPointsToLevel(level + 1);

            // Going from 3.98 to 4.02 snaps the display to 4.0 and pauses. While paused, Update
            // returns early, so showingTime does not advance.
            if (previousDisplayedLevel >= 0 
                && previousDisplayedLevel != (int)CurrentDisplayedLevel)
            {
                CurrentDisplayedLevel = (int)CurrentDisplayedLevel;
                ShowNewLevelPanelWithDelay(1.5f);
            }

            // Points within the current level: 4.25 with 2000 points per level shows "500 / 2000".
            int value = (int)(levelPoints * (CurrentDisplayedLevel - level));
			experienceLabel.text = value + " / " + levelPoints;

			if(!externalPause)
				showingTime += Time.unscaledDeltaTime;
			
			previousDisplayedLevel = (int)CurrentDisplayedLevel;
        }

        void ShowNewLevelPanelWithDelay(float delay)
        {
            _paused = true;
            StartCoroutine(ShowNewLevelPanelWithDelayCoroutine(delay));
        }

        IEnumerator ShowNewLevelPanelWithDelayCoroutine(float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            newLevelPanel.gameObject.SetActive(true);
            newLevelPanel.StartAnimation();
        }

        public void NewLevelOkButtonPress()
        {
            newLevelPanel.StopAnimation();
            _paused = false;
        }

        // NOTE: runs after slider update. To ensure unlockable items displaying
		//       before new level screen
        void LateUpdate()
        {
            // IsCalculating stays true until the displayed level reaches targetProgress.
            IsCalculating = targetProgress - CurrentDisplayedLevel > Mathf.Epsilon;
        }
	}
}
