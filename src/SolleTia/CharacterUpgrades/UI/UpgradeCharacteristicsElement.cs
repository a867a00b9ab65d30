/*
 * Drives one characteristic row of the character upgrade screen. SetElement stores the
 * characteristic state, toggles the decrease button, configures the increase button and feeds the
 * stats line with base, current, next and max values. Increase and decrease clicks pass this row's
 * characteristic name to the CharacterUpgradeBlock window. ShowInfo opens that window's info block
 * with per-level description strings, which are built on first use. SetElement must run before
 * SetDecreaseButtonState or ShowInfo, because both read CurrentCharacteristics.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Core.Metrica;
using SolleTia.BackEnd;
using UI.UGUI;
// ReSharper disable InconsistentNaming

namespace SolleTia.CharacterUpgrades.UI
{
	public class UpgradeCharacteristicsElement : MonoBehaviour
	{
		[UsedImplicitly] [SerializeField] private string characteristicsName;
		[SerializeField] [UsedImplicitly] private IncreaseCharacteristicsButton increaseCharacteristicsButton;
		[SerializeField] [UsedImplicitly] private Button decreaseButton;

		[SerializeField] [UsedImplicitly] private string characteristicLocalization;
		[SerializeField] [UsedImplicitly] private Transform infoBlockTransform;
		[SerializeField] [UsedImplicitly] private Transform infoPipeTransform;
		[UsedImplicitly] [SerializeField] private global::UI.Configs.UpgradeDescription[] upgradesDescriptions;
		
		[UsedImplicitly] [SerializeField] private UpgradeStatsLineController upgradeStatsLineController;
		public UpgradeStatsLineController UpgradeStatsLineController => upgradeStatsLineController;
		/// <summary>
		/// One combined text per entry of the description config, indexed by level; filled by
		/// RegenerateDescriptions.
		/// </summary>
		private string[] descriptions;

		/// <summary>
		/// Set once descriptions are built, so ShowInfo builds them from the serialized array only
		/// the first time.
		/// </summary>
		private bool isDescriptionsRegenerated;
		private CharacteristicsValue CurrentCharacteristics { get; set; }

		public string CharacteristicName => characteristicsName;
		
		// Начальная установка связанных с персонажем элементов улучшения характеристик.
		public void SetElement(CharacteristicsValue characteristics, string selectedCharacter, bool withAnimation, bool tutorialLock = false)
		{
			CurrentCharacteristics = characteristics;

			SetDecreaseButtonState();
			increaseCharacteristicsButton.Set(selectedCharacter, characteristicsName, characteristics, tutorialLock);

			// The highest level is the last index of the cost table, so six costs give a maximum
			// level of 5.
			int maxChipsCount = ChipsUpgradeSystem.ChipsCharacteristicsCosts.Count - 1;

			int currentLevel = CurrentCharacteristics.GetCurrentLevel();
			// Clamping keeps the next level inside the cost table: at level -1 it is 0, and at the
			// maximum level 5 it stays 5, so next and current values match.
			int characteristicsNextLevel = Mathf.Clamp(CurrentCharacteristics.GetCurrentLevel() + 1, 0, maxChipsCount);
			int baseLvlCharacteristicValue = Mathf.RoundToInt(PlayFabUpgradeCharacteristicsCtrl.GetMinCharacteristicValue(selectedCharacter, characteristicsName));

			int currentCharacteristicValue = Mathf.RoundToInt(PlayFabUpgradeCharacteristicsCtrl.GetCharacteristicValue(selectedCharacter, characteristicsName,-1));
			int nextLvlCharacteristicValue = Mathf.RoundToInt(PlayFabUpgradeCharacteristicsCtrl.GetCharacteristicValue(selectedCharacter, characteristicsName, characteristicsNextLevel));
			
			int maxCharacteristicValue = Mathf.RoundToInt(PlayFabUpgradeCharacteristicsCtrl.GetCharacteristicValue(selectedCharacter, characteristicsName, maxChipsCount));
			
			// Base and max values bound the line, while current and next values mark progress
			// within it.
			upgradeStatsLineController.SetLine(baseLvlCharacteristicValue, maxCharacteristicValue,currentCharacteristicValue, nextLvlCharacteristicValue, currentLevel,maxChipsCount, withAnimation);
		}
		
		//! Команда на установку состояния кнопки уменьшения на уже выбранных настройках.
		public void SetDecreaseButtonState()
		{
			// Shown only when at least one level is owned (level -1 hides it) and either no
			// upgrade is pending or its activation time has already passed by server time. For
			// example, level 0 with an activation time still in the future keeps the button
			// hidden.
			bool state = CurrentCharacteristics.GetCurrentLevel() > -1 && (!CurrentCharacteristics.IsUnderUpgrade || CurrentCharacteristics.TimeToActivate < PlayFabCtrl.ServerTime);
			decreaseButton.gameObject.SetActive(state);
		}

		//! Команда на увеличение характеристик персонажа. Связан с кнопками характеристик.
		public void IncreaseCharacteristics()
		{
			// The tutorial event is raised before the window handles the increase, even if the
			// increase later fails.
			TutorialEventsCtrl.SetEvent("CharacterUpgradeUsed", true);

			global::UI.UGUI.WindowManager.GetWindow<CharacterUpgradeBlock>().IncreaseCharacteristic(characteristicsName, "");
		}

		//! Команда на уменьшение характеристик персонажа.
		[UsedImplicitly]
		public void DecreaseCharacteristics()
		{
			global::UI.UGUI.WindowManager.GetWindow<CharacterUpgradeBlock>().DecreaseCharacteristic(characteristicsName);
		}

		public void ShowInfo()
		{
			TutorialEventsCtrl.SetEvent("CharacterUpgradeViewInfo", true);
			
			if (!isDescriptionsRegenerated)
			{
				RegenerateDescriptions(upgradesDescriptions);
			}
			// Passes the level, descriptions and anchor transforms so the shared info block can
			// place itself next to this row.
			global::UI.UGUI.WindowManager.GetWindow<CharacterUpgradeBlock>().UpgradeInfoBlock.Activate(CurrentCharacteristics.GetCurrentLevel(), descriptions, characteristicLocalization, infoBlockTransform, infoPipeTransform);
		}
		
		public void RegenerateDescriptions(global::UI.Configs.UpgradeDescription[] upgradesDescriptions)
		{
			// Sizing to the config length gives one entry per config item; an empty array leaves
			// ShowInfo with no descriptions.
			descriptions = new string[upgradesDescriptions.Length];
			for (int i = 0; i < descriptions.Length; i++)
			{
				// Index i lets the helper combine the config entries that apply to that level.
				descriptions[i] = UpgradesDescriptionHelper.CombineAdditionalDescriptions(upgradesDescriptions, i);
			}

			isDescriptionsRegenerated = true;
		}
	}
}
// ReSharper restore InconsistentNaming
