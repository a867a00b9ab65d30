/*
 * Boss spawner aspect reporting respawn time and the spawned and alive flags, with a change
 * callback for each flag and a spawn-info callback.
 */
using System;

namespace Core.GameLogic.Aspects
{
    public interface IBossSpawnerAspect : IAspect, IReleasable
    {
        float RespawnTime { get; }
        bool IsBossSpawned { get; }
        bool IsBossAlife { get; }
        Action<bool> OnSpawnedValueChanged { get; set; }
        Action<bool> OnBossAlifeValueChanged { get; set; }
        Action OnShowSpawnInfo { get; set; }
    }
}
