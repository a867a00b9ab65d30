/*
 * Specialises the affector base on its damage-change config. The constructor passes the config up,
 * the stack-change override only calls the base, and the remaining hooks have empty bodies.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Microsoft.Win32.SafeHandles;

namespace Core.GameLogic.GameObjects
{
    //DMG AFFECTOR
    public class СhangeDamageAffector : BaseAffector<СhangeDamageAffectorConfig>
    {
        private FloatModificator increaseModificator;
        private IFireControlAspect fireAspect;

        /// <summary>
        /// The type name and its config name begin with a non-Latin letter, so a search typed with
        /// a Latin C will not find them.
        /// </summary>
        public СhangeDamageAffector(СhangeDamageAffectorConfig config) : base(config)
        {
        }


        protected override void CustomStart()
        {
        }

        protected override void OnChangeStack()
        {
            base.OnChangeStack();
        }

        protected override void CustomDispose()
        {
        }
        protected override void CustomUpdate()
        {
            
        }
    }
}
