/*
 * Affector for ChangeMaxHealthAffectorConfig whose start, update and dispose hooks have empty
 * bodies, so only BaseAffector's lifetime, caster and stacking logic runs; it declares a
 * FloatModificator field.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.GameObjects
{
    public class ChangeMaxHealthAffector : BaseAffector<ChangeMaxHealthAffectorConfig>
    {
        private FloatModificator increaseModificator;
        
        public ChangeMaxHealthAffector(ChangeMaxHealthAffectorConfig config) : base(config)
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
