/*
 * Configures TriggerAuraAspect as an IAuraAspect with two affector lists and an update delay, but
 * no radius.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "TriggerAuraAspect", menuName = "Configs/AspectConfigs/AuraAspectsConfigs/TriggerAuraAspect")]
    [System.Serializable]
    public class TriggerAuraAspectConfig : AspectConfigBase<IAuraAspect, TriggerAuraAspect>
    {
        [SerializeFieldName("Affectors InAura", "Аффекторы, которые накладываются при входе в ауру и снимаются при выходе из нее")]
        [SerializeField]
        public AffectorConfig[] InAuraAffectors;

        [SerializeFieldName("Affectors Updatable", "Аффекторы, которые накладываются на обьекты в ауре, с некоторой частотой(заданной в ауре)")]
        [SerializeField]
        public AffectorConfig[] UpdatableAuraAffectors;


        /// <summary>
        /// Defaults to 1.
        /// </summary>
        [SerializeField]
        public float UpdateDelay = 1;
    }
}
