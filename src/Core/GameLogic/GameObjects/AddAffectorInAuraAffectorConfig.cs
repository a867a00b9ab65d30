/*
 * Holds the settings for an affector that places the InAuraAffectors configs on objects within
 * Radius that pass ConditionConfig. It also carries a damage-linked healing option, made of
 * CountTimeUse, TagToContextByHeal and PercentOfHealing. CreateAffector hands this whole config to
 * a new AddAffectorInAuraAffector, so that affector takes its settings from the fields here.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "AddAffectorInAuraAffector", menuName = "Configs/AffectorsConfigs/Other/AddAffectorInAuraAffector")]
    public class AddAffectorInAuraAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("Affectors InAura", "Аффекторы, которые накладываются при входе в ауру и снимаются при выходе из нее")]
        [ObjectIsCreated]
        [SerializeField] 
        public AffectorConfig[] InAuraAffectors;

        [SerializeField]
        [SerializeFieldName("Condition Config", "Условие, при выполнении которого будут накладываться аффекторы")]
        public ConditionConfig[] ConditionConfig;
        
        /// <summary>
        /// The owner argument is not passed on; the new affector is built from this config alone.
        /// </summary>
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new AddAffectorInAuraAffector(this);
        }

        /// <summary>
        /// Starts at BaseValue -1. Its description ties this count to how many times the affector
        /// may subscribe to the object's damage.
        /// </summary>
        [SerializeFieldName("CountTimeUse",
            "Максимальное количество раз, которое можно подписаться на получение урона объекта ")]
        [SerializeField]
        public ComplexFloatData CountTimeUse = new ComplexFloatData() {BaseValue = -1};

        [SerializeField]
        [SerializeFieldName("TagToContextByHeal", "тэг который лежит в контексте дамага, если есть то хилим, если сторка пустая то ничего не делаем")]
        public string TagToContextByHeal = string.Empty;
        
        /// <summary>
        /// Defaults to BaseValue 100. Its description calls it the share of the damage that is
        /// healed back to self.
        /// </summary>
        [SerializeFieldName("PercentOfHealing", "какую часть дамага будем хилить себе")]
        [SerializeField]
        public ComplexFloatData PercentOfHealing = new ComplexFloatData() {BaseValue = 100};
        
        /// <summary>
        /// This radius is a ComplexFloatData starting at BaseValue 1. AuraAffectorConfig.Radius, by
        /// contrast, is a plain float.
        /// </summary>
        [SerializeField]
        public ComplexFloatData Radius = new ComplexFloatData() {BaseValue = 1};
        
        [SerializeField]
        public bool Is2D = true;
    }
}
