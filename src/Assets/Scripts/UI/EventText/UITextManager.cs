/*
 * Entry point for floating event texts: each public Show method picks a settings object and passes
 * it to Show or ShowImplementation. Show drops the request when the performance gate forbids text,
 * the manager is inactive, or fog of war is requested. ShowImplementation jitters the position,
 * takes a label from one of two pools, applies the settings, shows the label and may tint it by
 * team. The crit-style settings are changed in place by UpdateSettings before each use, so these
 * shared objects keep the values of the latest call.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts.UI.EventText
{
	public class UITextManager : MonoBehaviour
	{
		[SerializeField, UsedImplicitly]
		private UIEventText textPrefab;

		[SerializeField, UsedImplicitly]
		private UIEventText textPicPrefab;

		[SerializeField, UsedImplicitly]
		private UITextSettings debugTextSettings;

		[SerializeField, UsedImplicitly]
		private UITextSettings healTextSettings;

		[SerializeField, UsedImplicitly]
		private UITextSettings damageTextSettings;

		[SerializeField, UsedImplicitly]
		private UITextSettings moneyTextSettings;

		[SerializeField, UsedImplicitly]
		private UITextSettings waterTextSettings;

		[SerializeField, UsedImplicitly]
		private UITextSettings bonusInfoTextSettings;

		[SerializeField, UsedImplicitly]
		private UITextSettings bonusTimeTextSettings;

		[SerializeField, UsedImplicitly]
		[FormerlySerializedAs("critDamageTextSettings")]
		private UICritTextSettings madeDamageTextSettings;

		[SerializeField, UsedImplicitly]
		[FormerlySerializedAs("critHealTextSettings")]
		private UICritTextSettings madeHealTextSettings;

		[SerializeField, UsedImplicitly]
		private UITextSettings teleportRemainCooldownSettings;

		[SerializeField, UsedImplicitly]
		private UITextSettings teleportMessageSettings;

		[SerializeField, UsedImplicitly]
		private UITextSettings collectWaterMessageSettings;

		[SerializeField, UsedImplicitly] private float randomizePositionPower = 2.5f;

		[SerializeField]
		private bool isDebugMode;

		[SerializeField]
		private Canvas canvas;

		private MonoBehaviourPool<UIEventText> textPool;
		private MonoBehaviourPool<UIEventText> textPicPool;

#region unity

		private void Awake()
		{
			// The prefab pools are built here, and TextInitializer is passed to both so that their
			// labels get this canvas through UIEventText.Initialize.
			textPool = new MonoBehaviourPool<UIEventText>(textPrefab, transform, 40);
			textPicPool = new MonoBehaviourPool<UIEventText>(textPicPrefab, transform, 10);

			textPool.Initialize(TextInitializer);
			textPicPool.Initialize(TextInitializer);

			// Forced on whatever the inspector says, so collect-water messages always use the
			// picture prefab and get their team color on the outline.
			collectWaterMessageSettings.useTextPicPrefab = true;
		}

#endregion


#region public

		private void TextInitializer(UIEventText text)
		{
			text.Initialize(canvas);
		}

		/// <summary>
		/// ShowDebug and ShowDamage call ShowImplementation directly. They skip the performance
		/// gate, the active check and the fog-of-war drop, and depend only on isDebugMode.
		/// </summary>
		public void ShowDebug(string message, Vector3 position, bool useFogOfWar = false)
		{
			if (!isDebugMode)
			{
				return;
			}

			ShowImplementation(message, position, debugTextSettings, useFogOfWar);
		}

		public void ShowTeleportText(string message, Vector3 position)
		{
			Show(message, position, teleportMessageSettings);
		}

		public void ShowTeleportCooldownTime(string message, Vector3 position)
		{
			Show(message, position, teleportRemainCooldownSettings);
		}

		public void ShowHeal(string message, Vector3 position)
		{
			Show(message, position, healTextSettings);
		}

		public void ShowDamage(string message, Vector3 position)
		{
			if (!isDebugMode)
			{
				return;
			}

			ShowImplementation(message, position, damageTextSettings, true);
		}

		public void ShowMyDamage(string message, Vector3 position, float damage)
		{
			UpdateSettings(madeDamageTextSettings, damage);

			Show(message, position, madeDamageTextSettings);
		}

		private void UpdateSettings(UICritTextSettings settings, float damage)
		{
			damage = Mathf.Abs(damage);
			// Example: damage -150 with maxDamage 200 gives 0.75, so fontSize is (int)Lerp(28, 50,
			// 0.75) = 44 and duration is Lerp(1.5, 3, 0.75) = 2.625.
			float percent = damage / settings.maxDamage;

			settings.fontColor = Color.Lerp(settings.startFontColor, settings.endFontColor, percent);
			settings.fontSize = (int)Mathf.Lerp(settings.startFontSize, settings.endFontSize, percent);

			settings.duration = Mathf.Lerp(settings.startDuration, settings.endDuration, percent);

			if (settings.randomizeSpeed)
			{
				// Each component is drawn between the start and end ranges; UIEventText uses only
				// x and y.
				Vector3 speed = new Vector3(
					Random.Range(settings.speedStartRandomRange.x, settings.speedEndRandomRange.x) ,
					Random.Range(settings.speedStartRandomRange.y, settings.speedEndRandomRange.y) ,
					Random.Range(settings.speedStartRandomRange.z, settings.speedEndRandomRange.z) 
				);

				settings.speed = speed;
			}
		}

		public void ShowMyHeal(string message, Vector3 position, float heal)
		{
			UpdateSettings(madeHealTextSettings, heal);

			Show(message, position, madeHealTextSettings);
		}

		public void ShowMoney(string message, Vector3 position)
		{
			Show(message, position, moneyTextSettings);
		}

		public void ShowWater(string message, Vector3 position, int teamId = -1)
		{
			Show(message, position, waterTextSettings);
		}

		public void ShowBonusTime(string message, Vector3 position)
		{
			Show(message, position, bonusTimeTextSettings);
		}

		public void ShowBonusInfo(string message, Vector3 position, bool useFogOfWar = false, int teamId = -1)
		{
			Show(message, position, bonusInfoTextSettings, useFogOfWar, teamId:teamId);
		}

		public void ShowCollectWaterInfo(string message, Vector3 position, int teamId = -1)
		{
			Show(message, position, collectWaterMessageSettings, teamId:teamId);
		}

#endregion


		private void Show(string message, Vector3 position, UITextSettings settings, bool useFogOfWar = false, int teamId = -1)
		{
			// && binds tighter than ||, so this returns when the performance instance exists and
			// forbids text, or when this manager is inactive in the hierarchy.
			if (UITestPerformance.Instance != null && !UITestPerformance.Instance.CanShowText || !gameObject.activeInHierarchy)
			{
				return;
			}

			// Any request made through Show with useFogOfWar is dropped.
			if (useFogOfWar)
			{
				return;
			}

			ShowImplementation(message, position, settings, useFogOfWar, teamId);
		}


		private void ShowImplementation(string message, Vector3 position, UITextSettings settings, bool useFogOfWar = false, int teamId = -1)
		{
			// Jitters x and z of the world position by up to randomizePositionPower each, leaving
			// height unchanged, so repeated texts at one point do not overlap.
			position += new Vector3(Random.Range(-randomizePositionPower, randomizePositionPower), 0.0f, Random.Range(-randomizePositionPower, randomizePositionPower));

			UIEventText text = settings.useTextPicPrefab ? textPicPool.Take() : textPool.Take();
			// Settings are applied before Show so the font, speed, duration and fade are in place
			// when ShowAsync starts.
			text.SetupText(settings);
			text.Show(message, position);

			// Runs after SetupText, so the team color overrides the settings' fontColor. Team 0
			// gets Team1Color and any other id besides -1 gets Team2Color.
			if (teamId != -1)
			{
				var commonSettings = SingletonMonobehaviour<UIBattleManager>.Instance.CommonSettings;
				Color color = teamId == 0 ? commonSettings.Team1Color : commonSettings.Team2Color;
				if (settings.useTextPicPrefab)
				{
					text.SetupOutlineColor(color);
				}
				else
				{
					text.SetupColor(color);
				}
			}
		}
	}
}
