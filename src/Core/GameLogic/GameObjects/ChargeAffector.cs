using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Controllers.CastSkillController;
using Core.GameLogic.Controllers.ModifyAnimationController;
using Core.GameLogic.Helpers;
using Core.GameLogic.Skill;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    //Charge AFFECTOR
    public class ChargeAffector : BaseAffector<ChargeAffectorConfig>
    {
        /// <summary>
        /// One modificator each for fire, movement and control, kept separately so each can be
        /// addressed on its own.
        /// </summary>
        private BoolModificator increaseModificatorFire;
        private BoolModificator increaseModificatorMovement;
        private BoolModificator increaseModificatorControl;
        private IGameObject userObject;

        /// <summary>
        /// Only hands the config to the base class. The user object is not set here.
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
