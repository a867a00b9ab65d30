/*
 * Affector for CheckMobilityAffectorConfig with fields for idle time, whether its affector was
 * imposed, a ProcessContext and a moving flag. Its start, update and dispose hooks are empty,
 * leaving only BaseAffector's behavior.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.GameObjects
{
    public class CheckMobilityAffector : BaseAffector<CheckMobilityAffectorConfig>
    {
        public CheckMobilityAffector(CheckMobilityAffectorConfig config) : base(config)
        {
        }

        private float downTime;
        
        private bool affectorImposed;
        private ProcessContext context;
        private bool isMoving;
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
