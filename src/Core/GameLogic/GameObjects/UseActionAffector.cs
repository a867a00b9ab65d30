/*
 * Specialises the affector base on UseActionAffectorConfig and keeps the target object given to
 * its constructor; the start, dispose and update overrides have empty bodies.
 */
using Core.GameLogic.Aspects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    //UseAction AFFECTOR
    public class UseActionAffector : BaseAffector<UseActionAffectorConfig>
    {
        /// <summary>
        /// This field has no access modifier, so it is private like the others.
        /// </summary>
        float CurrentTime;
        private IGameObject target;

        public UseActionAffector(UseActionAffectorConfig config, IGameObject target) : base(config)
        {
            this.target = target;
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
