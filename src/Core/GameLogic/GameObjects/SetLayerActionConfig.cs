/*
 * Action config that looks up an object in the ProcessContext by the string form of the Target id,
 * e.g. 7 becomes "7", and sets its Unity GameObject layer to LayerIndex.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	[Serializable]
	[SerializeConfigInfo("Сетает леер геймобджекту")]
	public class SetLayerActionConfig : ActionConfig
	{
		[SerializeField]
		[SerializeFieldName("Target", "Тот, чья тима будет взята")]
		[ShowObjectId]
		public int Target;

		[SerializeField]
		[SerializeFieldName("LayerIndex", "Индекс слоя")]
		public int LayerIndex;

		public override void Use(ProcessContext context)
		{
			context.Get<IGameObject>(Target.ToString()).gameObject.layer = LayerIndex;
		}
	}
}
