/*
 * Affector bound to MissAffectorConfig; the constructor hands the config to BaseAffector, and its
 * start, update and dispose overrides add no steps, leaving any behaviour to the base class.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    public class MissAffector : BaseAffector<MissAffectorConfig> 
    {
        private FloatModificator increaseModificator;
        
        public MissAffector(MissAffectorConfig config) : base(config) { }
        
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
