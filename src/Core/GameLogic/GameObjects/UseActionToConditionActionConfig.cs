/*
 * Action config that runs a list of actions only when a condition holds. Use evaluates the Caster
 * and Target sifters and passes them to ConditionConfig.GetCondition. When that returns true, it
 * runs each ActionConfigs entry with the original ProcessContext; when false, it does nothing.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	[Serializable]
	[SerializeConfigInfo("")]
	public class UseActionToConditionActionConfig : ActionConfig
	{
		[SerializeField]
		[SerializeFieldName("Condition Config", "Условие, при выполнении которого будут useaction")]
		public ConditionConfig ConditionConfig;

		[SerializeField]
		[SerializeFieldName("Target", "объект, с которым будет проверяться кондишен")]
		public ContextSiftterIGameObjectConfig Target;
		
		[SerializeField]
		[SerializeFieldName("Caster", "Caster, с которым будет проверяться кондишен")]
		public ContextSiftterIGameObjectConfig Caster;
		
		[SerializeField]
		[SerializeFieldName("Actions", "Действия при выполнении условия")]
		public ActionConfig[] ActionConfigs;

		public override void Use(ProcessContext processContext)
		{
			var caster = Caster.Evaluate(processContext);
			var target = Target.Evaluate(processContext);

			// The caster goes first and the target second. The actions then receive the unchanged
			// processContext, not the evaluated objects.
			if (ConditionConfig.GetCondition(caster, target))
			{
				foreach (var actionConfig in ActionConfigs)
				{
					actionConfig.Use(processContext);
				}
			}
		}
	}
}
