/*
 * Empty asset config that binds IUserStatisticAspect to UserStatisticAspect through its type
 * arguments and adds no settings.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "UserStatisticAspect", menuName = "Configs/AspectConfigs/Other/UserStatisticAspect")]
	[Serializable]
	public class UserStatisticAspectConfig : AspectConfigBase<IUserStatisticAspect, UserStatisticAspect>
	{
		
	}
}
