/*
 * Configures an affector that swaps one skill for another, named by OldSkillId and NewSkillId.
 * CreateAffector passes this config to a new ChangeEquipmentAffector.
 */
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]    
    [CreateAssetMenu(fileName = "ChangeEquipmentAffector",menuName = "Configs/AffectorsConfigs/Other/ChangeEquipmentAffector")]
    public class ChangeEquipmentAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// The attribute is written fully qualified because Core.GameLogic.Aspects is not imported
        /// in this file.
        /// </summary>
        [SerializeField] [Core.GameLogic.Aspects.SerializeFieldName("OldSkillId", "ид старого скила")] public string OldSkillId;
        [SerializeField] [Core.GameLogic.Aspects.SerializeFieldName("NewSkillId", "ид нового скила")] public string NewSkillId;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new ChangeEquipmentAffector(this);
        }
    }
}
