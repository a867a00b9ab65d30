/*
 * Asset type pairing the fire control aspect interface with its implementation: a sync delay, a
 * damage modifier and several boolean permission values, each with a base value set here.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.FireAspects;
using UnityEngine;

namespace Core.Configs.FireConfigs
{
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/FireAspectConfigs/FireControlAspect",
        fileName = "FireControlAspect")]
    [System.Serializable]
    public class FireControlAspectConfig : AspectConfigBase<IFireControlAspect, FireControlAspect>
    {
        /// <summary>
        /// Zero unless set in the Inspector.
        /// </summary>
        [SerializeField] public float FireCtrlSyncDelay;

        /// <summary>
        /// Damage base is 1.0; the three ability values below start true, while ReloadingInBackpack
        /// starts false.
        /// </summary>
        [SerializeField] public ComplexFloatData FireDamageModificator = new ComplexFloatData
        {
            BaseValue = 1.0f
        };

        [SerializeField] public ComplexBoolData IsAbleRotationAndFiringModificator = new ComplexBoolData
        {
            BaseValue = true
        };

        [SerializeField] public ComplexBoolData IsAbleFiringModificator = new ComplexBoolData
        {
            BaseValue = true
        };

        [SerializeField] public ComplexBoolData IsAbleSearchTargetModificator = new ComplexBoolData
        {
            BaseValue = true
        };

        [SerializeField] public ComplexBoolData ReloadingInBackpack = new ComplexBoolData
        {
            BaseValue = false
        };

        /// <summary>
        /// Plain bool, true by default.
        /// </summary>
        [SerializeField] public bool SearchTargetsWhileNotFiring = true;
    }
}
