/*
 * Asset-menu config for an affector the editor describes as reducing or increasing healing. It
 * does this through a ComplexFloatData multiplier applied to heals. CreateAffector returns a new
 * StopHealAffector without the owner.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using UnityEngine;


namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "StopHealAffector", menuName = "Configs/AffectorsConfigs/Other/StopHealAffector")]
    [SerializeConfigInfo("Аффектор, который уменьшает или увеличивает хил")]
    public class StopHealAffectorConfig:AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("HealModificator", "множитель на который будет домножаться хил")]
        public ComplexFloatData HealModificator = new ComplexFloatData();

        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new StopHealAffector(this);
        }
    }
    
}
