/*
 * Action config that holds a CasterInMonitor object sifter and a list of ConditionMonitorConfig
 * entries. Its Use runs each PostCreateActions entry in array order with the same ProcessContext.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	[Serializable]
	[SerializeConfigInfo("Удаляем кондишен монитор у выбранного объекта")]
	public class RemoveConditionMonitorActionConfig : ActionConfig
	{
		[SerializeField]
		[SerializeFieldName("CasterInMonitor", "У кого будем удалять монитор")]
		[ShowObjectId]
		public ContextSiftterIGameObjectConfig CasterInMonitor;

		[SerializeField]
		[SerializeFieldName("ConditionMonitor", "Мониторы, которые должны быть удалены")]
		public ConditionMonitorConfig[] ConditionMonitors;
		
		[SerializeField]
		[ObjectIsCreated]
		[SerializeFieldName("Post Create Actions", "Действия после создания обьекта")]
		public ActionConfig[] PostCreateActions;

		public override void Use(ProcessContext processContext)
		{
			

			// PostCreateActions and every entry in it must be non-null, since the loop
			// dereferences both directly.
			foreach (var actions in PostCreateActions)
			{
				actions.Use(processContext);
			}
		}
	}
}
