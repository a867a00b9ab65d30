/*
 * Asset-menu config for an affector that, per its editor text, changes damage. It holds a factor
 * for how many times the damage changes, a NumberModificaionType for the modification, and a
 * ComplexFloatData with no editor label. CreateAffector returns a new СhangeDamageAffector.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "СhangeDamageAffectorConfig", menuName = "Configs/AffectorsConfigs/СhangeDamageAffectorConfig")]
    [SerializeConfigInfo("Аффектор изменяющий урон.")]
    public class СhangeDamageAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("ModificatorDamage", "Во сколько раз изменится урон ")]
        public float ModificatorDamage;
        
        [SerializeField]
        [SerializeFieldName("ModificaionType", "Тип модификации ")]
        public NumberModificaionType ModificaionType;

        public ComplexFloatData DamageData = new ComplexFloatData();
        
        protected override IAffector CreateAffector(IGameObject target)
        {
            return new СhangeDamageAffector(this);
        }
    }
}
