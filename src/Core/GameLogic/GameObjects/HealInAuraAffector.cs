/*
 * Affector bound to HealInAuraAffectorConfig that carries a heal amount and a radius, each a
 * ComplexFloatValue constructed with 1 and true; its start, update and dispose overrides add no
 * steps of their own.
 */
using System.Collections.Generic;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.HealthAspects;

namespace Core.GameLogic.GameObjects
{
    public class HealInAuraAffector : BaseAffector<HealInAuraAffectorConfig>
    {
        /// <summary>
        /// Get-only: each instance is created once with the affector and never replaced, so
        /// references held elsewhere stay current.
        /// </summary>
        public ComplexFloatValue HealValue { get; } = new ComplexFloatValue(1, true);
        public ComplexFloatValue Radius { get; } = new ComplexFloatValue(1, true);
        

        private List<IGameObject> gameObjects = new List<IGameObject>();
        
        public HealInAuraAffector(HealInAuraAffectorConfig config) : base(config)
        {
        }

        protected override void CustomStart()
        {
            
        }

        protected override void CustomUpdate()
        {
            
        }

        protected override void CustomDispose()
        {
            
        }
    }

}
