/*
 * Affector that declares a health aspect and a process context but leaves its start, update and
 * dispose hooks empty.
 */
using Core.GameLogic.Aspects;


namespace Core.GameLogic.GameObjects
{
    public class UseActionBeforeDeathAffector : BaseAffector<UseActionBeforeDeathAffectorConfig>
    {
        private IHealthAspect healthAspect;

        private ProcessContext processContext;
        public UseActionBeforeDeathAffector(UseActionBeforeDeathAffectorConfig config) : base(config)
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
