/*
 * Specialises the affector base on ChargeAffectorConfig and passes the config up through the
 * constructor; the start, dispose and update overrides have empty bodies.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    //Charge AFFECTOR
    public class ChargeAffector : BaseAffector<ChargeAffectorConfig>
    {
        private BoolModificator increaseModificatorFire;
        private BoolModificator increaseModificatorMovement;
        private BoolModificator increaseModificatorControl;
        private IGameObject userObject;

        /// <summary>
        /// Sets no fields, so the modificator fields and the user object are null after
        /// construction.
        /// </summary>
        public ChargeAffector(ChargeAffectorConfig config) : base(config)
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
