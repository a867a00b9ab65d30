/*
 * Asset config binding IControlAspect to UserUnitControlAspect, which mirrors a user object's
 * control aspect; it has no settings.
 */
using Core.GameLogic.Aspects.Configs;
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.ControlAspects
{
	[Serializable]
	[CreateAssetMenu(fileName = "UserUnitControlAspect", menuName = "Configs/AspectConfigs/ControlAspectConfigs/UserUnitControlAspect")]
	public class UserUnitControlAspectConfig : AspectConfigBase<IControlAspect, UserUnitControlAspect>
	{
	}
}
