/*
 * Serializable action config holding a TargetConfig sifter of type
 * ContextSiftterCustomIGameObjectElement. It overrides ActionConfig.Use for a ProcessContext.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	[Serializable]
	[SerializeConfigInfo("экшен, с помощью которого отправляем в статистику юзнули ли мы реинфорсмента или товер")]
	public class StatisticCreateActionConfig : ActionConfig
	{
		[SerializeField]
		[SerializeFieldName("TargetConfig", "Сифтер для вытягивания конфига, по которому создаётся объект")]
		public ContextSiftterCustomIGameObjectElement TargetConfig;

		public override void Use(ProcessContext context)
		{

		}
	}
}
