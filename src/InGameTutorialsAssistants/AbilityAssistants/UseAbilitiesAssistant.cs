/*
 * Shows a reminder to use abilities when UpdateUseAbilitiesAssistant is called with true, but only
 * once nextUpdateTime has passed, and hides it when called with false. The wait is
 * delayToShowAssistant after Start and assistantCoolDown after each hide. While the reminder is
 * hidden, false calls can push the wait later but never earlier. It registers with
 * InGameAssistantsController only for players at or below maxLevelToShow.
 */
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;

namespace InGameTutorialsAssistants.AbilityAssistants
{
	[UsedImplicitly]
	public class UseAbilitiesAssistant : MonoBehaviour
	{
		[SerializeField]
		private GameObject reminderObject;

		[SerializeField]
		private float delayToShowAssistant = 15;

		[SerializeField]
		private float assistantCoolDown = 120;

		[SerializeField]
		private int maxLevelToShow = 200;

		private float nextUpdateTime;

		private void Start()
		{
			if (PlayFabUserInfoCtrl.currentLevel <= maxLevelToShow)
			{
				InGameAssistantsController.RegisterUseAbilitiesAssistant(this);
			}

			nextUpdateTime = Time.time + delayToShowAssistant;
		}

		private void OnDestroy()
		{
			if (PlayFabUserInfoCtrl.currentLevel <= maxLevelToShow)
			{
				InGameAssistantsController.DeregisterUseAbilitiesAssistant(this);
			}
		}

		public void UpdateUseAbilitiesAssistant(bool state)
		{
			if (reminderObject.activeSelf != state)
			{
				if (!state)
				{
					nextUpdateTime = Time.time + assistantCoolDown;
					reminderObject.SetActive(false);
					return;
				}

				if (nextUpdateTime < Time.time)
				{
					reminderObject.SetActive(true);
				}

				return;
			}

			if (!state)
			{
				var newTime = Time.time + delayToShowAssistant;
				// With the defaults, a hide at time 100 sets 220, and a false call at 105 gives
				// 120, so 220 stands.
				if (newTime > nextUpdateTime)
				{
					nextUpdateTime = newTime;
				}
			}
		}
	}
}
