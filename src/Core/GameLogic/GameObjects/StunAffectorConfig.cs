/*
 * Asset-menu config for stun, holding a bool that stuns when true, per the editor text, and a
 * LogicalModificationType for the modification. CreateAffector names its parameter target but does
 * not pass it on.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "StunAffectorConfig", menuName = "Configs/AffectorsConfigs/StunAffectorConfig")]
    [SerializeConfigInfo("Аффектор стана")]
    public class StunAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("StunModificator", "Если тру - то станинится")]
        public bool StunModificator;

        [SerializeField]
        [SerializeFieldName("ModificaionType", "Тип модификации ")]
        public LogicalModificationType ModificaionType;
        
        protected override IAffector CreateAffector(IGameObject target)
        {
            return new StunAffector(this);
        }
    }
}
