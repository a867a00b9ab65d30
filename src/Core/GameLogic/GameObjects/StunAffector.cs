/*
 * Specialises the affector base on StunAffectorConfig and passes the config up through the
 * constructor; the start, dispose and update overrides have empty bodies.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    //Stun AFFECTOR
    public class StunAffector : BaseAffector<StunAffectorConfig>
    {
        private BoolModificator increaseModificatorControl;
        private BoolModificator increaseModificatorFire;
        private BoolModificator increaseModificatorMovement;
        
        private IGameObject userObject;

        /// <summary>
        /// Sets no fields, so the three modificator fields and the user object are null after
        /// construction.
        /// </summary>
        public StunAffector(StunAffectorConfig config) : base(config)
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
