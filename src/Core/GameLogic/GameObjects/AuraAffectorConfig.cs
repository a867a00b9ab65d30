/*
 * Configures an aura affector with two affector payloads and an action payload. InAuraAffectors
 * are tied to entering and leaving the aura, UpdatableAuraAffectors are applied repeatedly at the
 * UpdatableTimeout interval, and OnEnterCreateActions fire for objects that enter. ConditionConfig
 * gates the affectors and ConditionConfigByAction gates the actions, so the two can differ.
 * CreateAffector hands this config to a new AuraAffector.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using Core.Visual;
using UnityEngine.UI;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]    
    [CreateAssetMenu(fileName = "AuraAffector",menuName = "Configs/AffectorsConfigs/Other/AuraAffector")]
    public class AuraAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [ObjectIsCreated]        
        [SerializeFieldName("Affectors InAura", "Аффекторы, которые накладываются при входе в ауру и снимаются при выходе из нее")]
        public AffectorConfig[] InAuraAffectors;
        
        /// <summary>
        /// Plain float defaulting to 1, while Is2D defaults to true.
        /// </summary>
        [SerializeField]
        public float Radius = 1;

        [SerializeField]
        public bool Is2D = true;
        
        /// <summary>
        /// Defaults to 1. It governs only how often UpdatableAuraAffectors are reapplied, not
        /// InAuraAffectors.
        /// </summary>
        [SerializeField]
        public float UpdatableTimeout = 1;
        
        [SerializeField]
        [SerializeFieldName("Affectors Updatable", "Аффекторы, которые накладываются на обьекты в ауре, с некоторой частотой(заданной в ауре)")]
        public AffectorConfig[] UpdatableAuraAffectors;
        
        [SerializeField]
        [SerializeFieldName("Condition Config", "Условие, при выполнении которого будут накладываться аффекторы")]
        public ConditionConfig[] ConditionConfig;
        
        /// <summary>
        /// Kept apart from ConditionConfig, so an object can receive the affectors without
        /// triggering the actions, or the reverse.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("ConditionConfigByAction", "Условие, при выполнении которого будет вызываться экшен")]
        public ConditionConfig[] ConditionConfigByAction;

        [ObjectIsCreated]
        [SerializeFieldName("OnEnterCreateActions", "ДСписок конфигов действий, который будут наложены на объект, если объект зашел в ауру")]
        [SerializeField]
        public ActionConfig[] OnEnterCreateActions;

        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new AuraAffector(this);
        }
    }
}
