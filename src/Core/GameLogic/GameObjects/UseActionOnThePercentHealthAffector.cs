/*
 * Affector that holds a health aspect, a process context and a boolean flag, with empty start,
 * update and dispose hooks.
 */
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    public class UseActionOnThePercentHealthAffector : BaseAffector<UseActionOnThePercentHealthAffectorConfig>
    {
        private IHealthAspect healthAspect;

        private bool percentHeathLess;

        private ProcessContext processContext;
        public UseActionOnThePercentHealthAffector(UseActionOnThePercentHealthAffectorConfig config) : base(config)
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
