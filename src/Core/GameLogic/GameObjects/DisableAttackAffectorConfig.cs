/*
 * Configures an affector that stops an object from attacking. DisableAttackType picks what is
 * blocked, DisableSkills additionally makes skills unavailable, and Force is an extra flag.
 * CreateAffector passes this config to a new DisableAttackAffector.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "DisableAttackAffectorConfig", menuName = "Configs/AffectorsConfigs/DisableAttackAffectorConfig")]
    [SerializeConfigInfo(" Аффектор, который не дает стрелять, отключает стрельбу")]
    public class DisableAttackAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("DisableAttackType")]
        [SerializeField]
        public DisableType DisableAttackType;

        [SerializeField]
        [SerializeFieldName("DisableSkills", "Если true - то скилы не доступны")]
        public bool DisableSkills;

        [SerializeField]
        [SerializeFieldName("Force")]
        public bool Force;

        protected override IAffector CreateAffector(IGameObject target)
        {
            return new DisableAttackAffector(this);
        }

        
        /// <summary>
        /// Values are explicit and non-contiguous: 0, 2 and 10. Unity stores enum fields by number,
        /// so renumbering would change what saved assets mean. A new asset gets 0, which is
        /// DisableAttack.
        /// </summary>
        public enum DisableType
        {
            DisableAttack,
            DisableAttackAndRotation = 2,
            NoDisableAttack = 10,
        }
    }
}
