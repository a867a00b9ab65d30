/*
 * Serializable action config listing affectors to remove, with the caster and target given as
 * object ids. Use reads none of the fields and leaves the context unchanged.
 */
using System;
using Core.GameLogic.Aspects;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.GameObjects.Actions
{
    [Serializable]
    [SerializeConfigInfo("Экшен, который снимает аффекторы ")]
    public class DisposeAffectorToObjectActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("Affectors", "Аффекторы которые должны быть сняты")]
        public AffectorConfig[] Affectors;

        /// <summary>
        /// Kept as a plain int id shown through ShowObjectId, so it is fixed in the config rather
        /// than resolved by a sifter.
        /// </summary>
        [SerializeField]
        [ShowObjectId]
        [SerializeFieldName("CasterObjectId", " Кастер")]
        public int CasterObjectId;
    
        /// <summary>
        /// Also a fixed int id, naming the object that carries the affectors.
        /// </summary>
        [ShowObjectId]
        [SerializeField]
        [SerializeFieldName("TargetObjectId", "Таргет, на котором висит аффектор")]
        public int TargetObjectId;
    
        public override void Use(ProcessContext processContext)
        {
            
        }
    }
}
