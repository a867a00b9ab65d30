/*
 * Unity asset config that binds the control aspect interface to its AI implementation, adding no
 * fields.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs.AIConfigs
{
	[CreateAssetMenu(fileName = "AIControllerAspect", menuName = "Configs/AspectConfigs/AIControllerConfigs/AIControllerAspect")]
	[System.Serializable]
	public class AIControlAspectConfig : AspectConfigBase<ControlAspects.IControlAspect, ControlAspects.AIControlAspect>
	{
	}
}
