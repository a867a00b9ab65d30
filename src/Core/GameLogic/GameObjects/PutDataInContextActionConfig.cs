/*
 * Serializable action config holding an Element object id, shown in the editor through
 * ShowObjectId, and a ContextId string. It overrides ActionConfig.Use for a ProcessContext.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	[Serializable]
	[SerializeConfigInfo("Запихивает данные в контекст объекта")]
	public class PutDataInContextActionConfig : ActionConfig
	{
		[SerializeField]
		[SerializeFieldName("ElementId", "Объект, которому засовывается контекст")]
		[ShowObjectId]
		public int Element;

		[SerializeField]
		[SerializeFieldName("ContextId", "Идентификатор контекста")]
		public string ContextId;

		public override void Use(ProcessContext context)
		{

		}
	}
}
