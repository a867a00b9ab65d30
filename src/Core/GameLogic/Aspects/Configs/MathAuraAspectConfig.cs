/*
 * Configures MathAuraAspect as an IAuraAspect. It holds two affector lists, a radius, an update
 * delay and a flag that chooses 2D.
 */
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "MathAuraAspect", menuName = "Configs/AspectConfigs/AuraAspectsConfigs/MathAuraAspect")]
    [System.Serializable]
    public class MathAuraAspectConfig : AspectConfigBase<IAuraAspect, MathAuraAspect>
    {
        [SerializeFieldName("Affectors InAura", "Аффекторы, которые накладываются при входе в ауру и снимаются при выходе из нее")]
        [SerializeField]
        public AffectorConfig[] InAuraAffectors;

        [SerializeFieldName("Affectors Updatable", "Аффекторы, которые накладываются на обьекты в ауре, с некоторой частотой(заданной в ауре)")]
        [SerializeField]
        public AffectorConfig[] UpdatableAuraAffectors;
        
        /// <summary>
        /// The radius defaults to 4 and UpdateDelay defaults to 1.
        /// </summary>
        [SerializeField]
        public float AuraRadius = 4.0f;
        
        [SerializeField]
        public float UpdateDelay = 1;
        
        /// <summary>
        /// Defaults to true, so a new asset starts in 2D mode.
        /// </summary>
        [SerializeField]
        public bool Is2D = true;

        
    }
}
