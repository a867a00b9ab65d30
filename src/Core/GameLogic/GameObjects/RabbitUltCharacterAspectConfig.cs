using System;
using UnityEngine;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// Links the aspect interface to its implementation so the asset can be created from the Create
    /// menu.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(
        fileName = "RabbitUltCharacterAspect",
        menuName = "Configs/AspectConfigs/Ultimates/Rabbit-CharacterAspect")]
    public class RabbitUltCharacterAspectConfig : AspectConfigBase<IRabbitUltCharacterAspect, RabbitUltCharacterAspect>
    {
        /// <summary>
        /// Дистанция при которой серф ложит следующую моделу 
        /// </summary>
        public float SerfMinDistance = 1.0f;

        [Header("Custom Options")]
        [Space]
        public GameObjectConfig[] SerfPointByTeam;
        
        public GameObjectConfig DamageTriggerObjectConfig;
        /// <summary>
        /// The layer the character is moved to while the aspect runs. Release restores the original
        /// layer.
        /// </summary>
        [Space]
        public int LayerIndex;

        /// <summary>
        /// Таймаут перед взрывом всех серфов и хуков
        /// </summary>
        [Header("On Explosion All")]
        public float ExplodeStartTimeout;

        /// <summary>
        /// Таймаут перед взрывом всех мин на карте
        /// </summary>
        public float ExplodeBeforeMinesTimeout = .3f;
    }
}
