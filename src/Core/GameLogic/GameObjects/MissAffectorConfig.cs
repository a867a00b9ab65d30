/*
 * Asset-menu config for an affector the editor describes as letting its holder avoid being hit. It
 * holds a miss chance plus a NumberModificaionType for that chance. CreateAffector returns a new
 * MissAffector and does not pass the owner.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;
namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "MissAffector", menuName = "Configs/AffectorsConfigs/Other/MissAffector")]
    [SerializeConfigInfo("аффектор, который дает возможность не получить по хавеле")]
    public class MissAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("ChanceMiss", "шанс промаха")]
        [SerializeField]
        public float ChanceMiss;

        [SerializeFieldName("ModificaionType", "Тип модификации ")]
        [SerializeField]
        public NumberModificaionType ModificaionType;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new MissAffector(this);
        }
    }
}
