/*
 * Affector for CheckKillAffectorConfig that holds a ProcessContext field; its start, update and
 * dispose hooks are empty, so only BaseAffector's lifetime, caster and stacking logic runs.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.GameObjects
{
    public class CheckKillAffector : BaseAffector<CheckKillAffectorConfig>
    {
        public CheckKillAffector(CheckKillAffectorConfig config) : base(config)
        {
        }

        private ProcessContext context;
        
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
