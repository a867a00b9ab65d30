/*
 * Boss spawn setup as a list in which each entry pairs a boss config with an unlockable point
 * config; the list starts empty rather than null.
 */
using Core.GameLogic.Aspects.ActionAspects;
using Core.GameLogic.Aspects.Configs;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.GameLogic.Aspects.SceneUsersAspects.SpawnBosses
{
	[Serializable]
	[CreateAssetMenu(fileName = "SpawnBossesAspectConfig", menuName = "Configs/AspectConfigs/SceneUserConfigs/SpawnBossesAspectConfig")]
	public class SpawnBossesAspectConfig : AspectConfigBase<ISpawnBossesAspect, SpawnBossesAspect>
	{
		public List<SpawnBossElement> SpawnBossElements = new List<SpawnBossElement>();
	}

	[Serializable]
	public class SpawnBossElement
	{
		public GameObjectConfig BossConfig;
		public GameObjectConfig UnlockablePointConfig;
	}
}
