/*
 * Serializable action config that can be placed in action lists. It holds a ModificationValue
 * float that defaults to 1 and overrides ActionConfig.Use.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	[Serializable]
	[SerializeConfigInfo("Экшен, который респавнит плеера, пока что должен каститься от лица юзер обьекта")]
	public class PlayerRespawnActionConfig : ActionConfig
	{
		[SerializeField]
		[SerializeFieldName("ModificationValue", "Имя значения, на сколько процентов будет уменьшено здоровье")]
		public float ModificationValue = 1f;

		public override void Use(ProcessContext processContext)
		{
		}
	}
}
