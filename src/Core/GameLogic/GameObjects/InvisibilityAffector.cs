/*
 * Specialises the affector base on InvisibilityAffectorsConfig, whose name is plural unlike the
 * other configs, and passes it up through the constructor; the start, dispose and update overrides
 * have empty bodies.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.ComplexValue;
using Core.GameLogic.Behaviours;

namespace Core.GameLogic.GameObjects
{
    //Invisibility AFFECTOR
    public class InvisibilityAffector : BaseAffector<InvisibilityAffectorsConfig>
    {
        private IFireControlAspect fireControlAspect;
        private ICastSkillsAspect castSkillAspect;
        private IReceiveAffectorAspect receiveAffector;

        private BoolModificator increaseModificator;


        /// <summary>
        /// Only forwards the config, so the aspect and modificator fields are null after
        /// construction.
        /// </summary>
        public InvisibilityAffector(InvisibilityAffectorsConfig config) : base(config)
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
