/*
 * Wraps a SimpleAnimationsSet in a UnionConfig asset, created from the Configs/AnimationsConfigs
 * menu, so the set can be stored and referenced on its own.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using Core.Visual.Animations;
using UnityEngine;

namespace Core.Visual.Particles
{
    /// <summary>
    /// Конфиг сета анимаций без условий
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "SimpleAnimationsSetConfig", menuName = "Configs/AnimationsConfigs/SimpleAnimationsSetConfig")]
    public class SimpleAnimationsSetConfig : UnionConfig
    {
        [SerializeField]
        public SimpleAnimationsSet AnimationsSet;
    }
}
