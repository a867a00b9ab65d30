/*
 * Affector bound to MarkAffectorConfig whose constructor passes the config to BaseAffector; its
 * start, update and dispose overrides contribute no steps, so any behaviour comes from the base
 * class.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    public class MarkAffector : BaseAffector<MarkAffectorConfig> 
    {
        public MarkAffector(MarkAffectorConfig config) : base(config) { }
        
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
