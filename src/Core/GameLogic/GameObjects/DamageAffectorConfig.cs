/*
 * Configures a damage-dealing affector. It sets the amount through Damage and DamageData, whether
 * the owner's damage modifier and perks apply, the tick interval, a tag for the damage context,
 * whether damage comes from the user object, and corpse and blood visuals. Unlike most configs
 * here, CreateAffector passes both this config and the target to the new DamageAffector.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "DamageAffectorConfig", menuName = "Configs/AffectorsConfigs/DamageAffectorConfig")]
    [SerializeConfigInfo("Аффектор наносящий урон.")]
    public class DamageAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("Damage", "Наносимый урон")]
        public float Damage;

        /// <summary>
        /// Public ComplexFloatData kept beside the plain float Damage. It has no SerializeField or
        /// inspector name.
        /// </summary>
        public ComplexFloatData DamageData = new ComplexFloatData();
        
        [SerializeField]
        [SerializeFieldName("UseFireModificator", "Определяет, влияет ли модификатор урона владельца на колличество урона")]
        public bool UseFireModificator;
        
        /// <summary>
        /// The field is named IsAffectedByPerks, while its inspector label reads IsAffectPerks.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("IsAffectPerks", "Определяет, воздействуют ли перки на данный аффектор")]
        public bool IsAffectedByPerks;
        
        /// <summary>
        /// Defaults to 1. Per its description, damage is dealt once per this interval.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Time Tick", "Время, раз в которое будет наносится урон")]
        public float TimeTick = 1;

        [SerializeField] 
        [SerializeFieldName("TagToContext", "тэг, который нужно класть в контекст дамага, если пустой, то ничего не добавляем")]
        public string TagToContext = string.Empty;
        
        [SerializeFieldName("DamageUserObject", "Будем ли мы дамажить от юзер обжекта")]
        [SerializeField]
        public bool IsDamageUserObject;

        [SerializeField] 
        [SerializeFieldName("CorpseTypeGeneratorConfig", "типы корпсов, при нанесении дамаги")]
        public CorpseTypeGeneratorConfig CorpseTypeGeneratorConfig;
        
        [SerializeField]
        [SerializeFieldName("BloodConfig", "Конфиг крови")]        
        public Aspects.BloodVisualAspect.BloodConfig[] BloodConfig;

        /// <summary>
        /// The target is forwarded, so the DamageAffector is created with the object it was built
        /// for.
        /// </summary>
        protected override IAffector CreateAffector(IGameObject target)
        {
            return new DamageAffector(this, target);
        }
    }
}
