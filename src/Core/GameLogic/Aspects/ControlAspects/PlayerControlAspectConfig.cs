/*
 * Asset config for PlayerControlAspect as an IControlAspect, carrying one tunable
 * AutoAimingTimeout that defaults to 5.
 */
using Core.GameLogic.Aspects.Configs;
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.ControlAspects
{
	[Serializable]
	[CreateAssetMenu(fileName = "PlayerControlAspect", menuName = "Configs/AspectConfigs/ControlAspectConfigs/PlayerControlAspect")]
	public class PlayerControlAspectConfig : AspectConfigBase<IControlAspect, PlayerControlAspect>
	{
		[SerializeField]
		public float AutoAimingTimeout = 5;
	}
}
