/*
 * Action config that chooses between two action lists by a per-user boolean. Use initialises
 * IsUpgradeBoolValue from the IsUpgrade data and the root object's UserId. It runs ActionConfigs
 * if CurrentValue is true and ActionFalse otherwise, then releases the value.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	[Serializable]
	[SerializeConfigInfo("Экшен, который разрешает выполнять какие-то действия при прокачке")]
	public class UpgradableItemsActionConfig : ActionConfig
	{
		public ComplexBoolData IsUpgrade = new ComplexBoolData {BaseValue = false};
		
		[SerializeField]
		[SerializeFieldName("Actions", "Действия при выполнении условия")]
		public ActionConfig[] ActionConfigs;
		
		[SerializeField]
		[SerializeFieldName("ActionFalse", "Действия, если условия не выполнены")]
		public ActionConfig[] ActionFalse;

		public ComplexBoolValue IsUpgradeBoolValue = new ComplexBoolValue(false, true);

		public override void Use(ProcessContext processContext)
		{
			IsUpgradeBoolValue.InitializeValue(IsUpgrade, processContext.RootObject.UserId);
			if (IsUpgradeBoolValue.CurrentValue)
			{
				foreach (var actionConfig in ActionConfigs)
				{
					actionConfig.Use(processContext);
				}
			}
			else
			{
				foreach (var actionConfig in ActionFalse)
				{
					actionConfig.Use(processContext);
				}
			}

			// Release follows both branches, so each Use call initialises the value again. It is
			// not reached if an action throws.
			IsUpgradeBoolValue.Release();
		}
	}
}
