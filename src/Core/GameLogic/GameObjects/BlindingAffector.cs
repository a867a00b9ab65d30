/*
 * Blinding affector whose start, update and dispose hooks are empty, so its lifecycle is only
 * BaseAffector's timer, caster and stacking; on construction it creates a vision-range
 * ComplexFloatValue with base 1.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.GameObjects
{
    public class BlindingAffector : BaseAffector<BlindingAffectorConfig>
    {
        private FloatModificator increaseModificator;
        
        public ComplexFloatValue visionRangeModificator = new ComplexFloatValue(1, true);
        
        public BlindingAffector(BlindingAffectorConfig config) : base(config)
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
