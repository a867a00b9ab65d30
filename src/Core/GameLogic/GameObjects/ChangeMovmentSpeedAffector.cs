/*
 * Specialises the affector base on ChangeMovmentSpeedAffectorConfig and passes the config up
 * through the constructor; its start, dispose and update overrides have empty bodies.
 */
using UnityEngine;
using Core.ComplexValue;
namespace Core.GameLogic.GameObjects
{
    //ChangeMovmentSpeed AFFECTOR
    public class ChangeMovmentSpeedAffector : BaseAffector<ChangeMovmentSpeedAffectorConfig>
    {
        private FloatModificator increaseModificator;
        /// <summary>
        /// Each instance gets its own complex value, created together with the object rather than
        /// in CustomStart.
        /// </summary>
        private ComplexFloatValue movementValue = new ComplexFloatValue(1, true, null);

        public ChangeMovmentSpeedAffector(ChangeMovmentSpeedAffectorConfig config) : base(config)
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
