/*
 * Asset holding a trace prefab for AOE hit effects. Create builds a GunToTargetAOEHitEffects for
 * the gun visual and passes this asset along so the part can read TracePrefab.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using Core.Visual.Guns;
using Core.Visual.Guns.GunHits;
using Core.GameLogic.Guns;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(
    fileName = "GunToTargetAOEHitEffects",
    menuName = "Configs/GunsConfigs/Hits/GunToTargetAOEHitEffects",
    order = 0)]
    public class GunToTargetAOEHitEffectsConfig : GunVisualPartBaseConfig
    {
        [SerializeField]
        public GameObject TracePrefab;

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new GunToTargetAOEHitEffects(gun, this);
        }
    }
}
