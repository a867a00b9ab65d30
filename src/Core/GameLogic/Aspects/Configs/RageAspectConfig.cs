/*
 * Configures RageAspect with a maximum, passive change, gains from dealing and receiving damage or
 * heal, and weapon-based rage. It adds bounds under the WeaponsUpdatableElements header.
 */
using Core.ComplexValue;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "RageAspect", menuName = "Configs/AspectConfigs/RageAspectConfigs/RageAspect")]
    [System.Serializable]
    public class RageAspectConfig : AspectConfigBase<IRageAspect, RageAspect>
    {
        [SerializeField]
        public ComplexFloatData MaxRage;

        [SerializeField]
        public ComplexFloatData ChangingRagePerIteration;

        [SerializeField]
        public float PassiveRageUpdatingTimeout;

        [SerializeField]
        public ComplexFloatData RagePerDealingDamage;

        [SerializeField]
        public ComplexFloatData RagePerDealingHeal;

        [SerializeField]
        public ComplexFloatData RagePerReceivedDamage;

        [SerializeField]
        public ComplexFloatData RageByWeaponInSecond;

        /// <summary>
        /// Header only groups these fields in the inspector. MinUpdateValue defaults to 0.01 and
        /// MaxUpdateValue to 1.
        /// </summary>
        [Header("WeaponsUpdatableElements")]
        [SerializeField]
        public float MinUpdateValue = 0.01f;

        [SerializeField]
        public float MaxUpdateValue = 1.0f;
    }
}
