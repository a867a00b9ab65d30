/*
 * Action config that switches an object's active aspect and then runs follow-up actions. Use looks
 * up the object in the ProcessContext by the string form of Object. It calls SetActiveAspect with
 * the interface and concrete types from AspectConf, then runs each ActionConfigs entry in order
 * with the same context.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	[Serializable]
	[SerializeConfigInfo("Экшен, который активирует аспект")]
	public class SwitchAspectActionConfig : ActionConfig
	{
		[SerializeField] [SerializeFieldName("Object", "Объект, у которого будет меняться Aspect")] [ShowObjectId]
		public int Object;

		[SerializeField] [SerializeFieldName("AspectConfig", "Конфиг аспекта, на который нужно свичнуть ")]
		public AspectConfig AspectConf;
		
		[SerializeField] [SerializeFieldName("AspectConfigs", "Список экшенов которые вызываются после свича аспекта ")]
		public ActionConfig[] ActionConfigs;

		public override void Use(ProcessContext processContext)
		{
			var targetObject = processContext.Get<IGameObject>(Object.ToString());

			targetObject.SetActiveAspect(AspectConf.ObjectInterfaceType, AspectConf.ObjectType);

			// Follow-up actions start only after SetActiveAspect has returned.
			foreach (var actionConfig in ActionConfigs)
			{
				actionConfig.Use(processContext);
			}
		}
	}
}
