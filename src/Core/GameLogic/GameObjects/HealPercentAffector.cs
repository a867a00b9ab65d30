/*
 * Affector bound to HealPercentAffectorConfig that exposes a heal time and a heal percent, each a
 * ComplexFloatValue built with 1 and true; its start, update and dispose overrides add no steps of
 * their own.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.HealthAspects;
using Core.GameLogic.Behaviours;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public class HealPercentAffector : BaseAffector<HealPercentAffectorConfig>
    {
        /// <summary>
        /// Get-only properties: each instance is created once with the affector and never replaced,
        /// so references taken by other code stay valid.
        /// </summary>
        public ComplexFloatValue HealTimeValue { get; } = new ComplexFloatValue(1, true);
        public ComplexFloatValue PercentHealValue { get; } = new ComplexFloatValue(1, true);

        private float healingCurrentTime;
        private IHealthAspect healthAspect;

        public HealPercentAffector(HealPercentAffectorConfig config) : base(config)
        {
        }

        protected override void CustomStart()
        {
        }

        protected override void CustomDispose()
        {
            
        }
        
        protected override void CustomUpdate()
        {
            
        }

        

    }

}
