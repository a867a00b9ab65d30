/*
 * Configures an affector that changes an object's maximum health. Health is the amount,
 * ChangeHealth picks the way health is changed and ModificaionType the kind of modification.
 * CreateAffector passes this config to a new ChangeMaxHealthAffector.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [SerializeConfigInfo("Аффектор, который меняет максимальное количество хелсов")]
    [CreateAssetMenu(fileName = "ChangeMaxHealthAffector", menuName = "Configs/AffectorsConfigs/Other/ChangeMaxHealthAffector")]
    public class ChangeMaxHealthAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// Plain float with no initializer, so a new asset starts at 0 until set.
        /// </summary>
        [SerializeField]
        [Core.GameLogic.Aspects.SerializeFieldName("Health", "модификатор хелсов")]
        public float Health;
        
        [SerializeField]
        [Core.GameLogic.Aspects.SerializeFieldName("ChangeHealth", "сбособ, которым мы будем менять хелсы")]
        public ChangeHealth ChangeHealth;
        
        [SerializeField]
        [Core.GameLogic.Aspects.SerializeFieldName("ModificaionType", "Тип модификации ")]
        public NumberModificaionType ModificaionType;

        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new ChangeMaxHealthAffector(this);
        }
    }
}
