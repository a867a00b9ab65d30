/*
 * Specialises the affector base on IncomingDamageAffectorConfig and passes the config through the
 * constructor; the start, dispose and update overrides have empty bodies.
 */
using Core.ComplexValue;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public class IncomingDamageAffector : BaseAffector<IncomingDamageAffectorConfig>
    {
        private FloatModificator increaseModificator;

        public IncomingDamageAffector(IncomingDamageAffectorConfig config) : base(config)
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
