/*
 * Configures HealthAspect with modifiable values for health, damage, healing, miss chance and
 * extra health, plus two timing delays.
 */
using Core.ComplexValue;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "HealthAspect", menuName = "Configs/AspectConfigs/HealthAspectConfigs/HealthAspect")]
    [System.Serializable]
    public class HealthAspectConfig : AspectConfigBase<IHealthAspect, HealthAspect>
    {
        [SerializeField]
        public ComplexFloatData MaxHealth;
        
        [SerializeField]
        public ComplexFloatData IncomingDamageModificator;
        
        [SerializeField]
        public ComplexFloatData HealModificator;
        
        /// <summary>
        /// These have no SerializeField, but as public fields Unity still serializes them. Unlike
        /// the fields above, they start with explicit base values of 0, true and 0.
        /// </summary>
        public ComplexFloatData ChanceMissModificator = new ComplexFloatData(){BaseValue = 0};
        
        public ComplexBoolData IsDealDamage = new ComplexBoolData(){BaseValue = true};
        
        public ComplexFloatData ExtraHealth = new ComplexFloatData(){BaseValue = 0};

        /// <summary>
        /// The regeneration delay defaults to 1 and the health update delay to 0.15, and the two
        /// are set separately.
        /// </summary>
        [SerializeField]
        public float RegenerationDelay = 1;

        [SerializeField]
        public float HealthUpdateDelay = 0.15f;
    }
}
