/*
 * Editor-created config asset with no fields of its own. ExplodeOnDeathAspectConfig references it
 * for both of its corpse-type generator slots.
 */
using System;
using Core.Configs;
using Core.GameLogic.Aspects.Aspects;
using Core.GameLogic.GameObjects;
using Core.Visual;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "CorpseTypeGeneratorConfig",
        menuName = "Configs/OtherConfigs/CorpseTypeGeneratorConfig", order = 1)]
    public class CorpseTypeGeneratorConfig : UnionConfig
    {
    }
}
