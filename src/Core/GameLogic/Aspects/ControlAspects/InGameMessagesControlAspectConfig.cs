/*
 * Asset menu entry that binds the IInGameMessagesControlAspect interface to its
 * InGameMessagesControlAspect implementation.
 */
using Core.GameLogic.Aspects.Configs;
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.ControlAspects
{
	[Serializable]
	[CreateAssetMenu(fileName = "InGameMessagesControlAspect", menuName = "Configs/AspectConfigs/Messaging/InGameMessagesControlAspect")]
	public class InGameMessagesControlAspectConfig : AspectConfigBase<IInGameMessagesControlAspect, InGameMessagesControlAspect>
	{
	}
}
