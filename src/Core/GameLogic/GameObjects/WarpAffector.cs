/*
 * Specialises the affector base on WarpAffectorConfig; the constructor passes the config up, and
 * the lifecycle overrides have empty bodies.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects.CollidableObjects;
using Core.GameLogic.Behaviours;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public class WarpAffector : BaseAffector<WarpAffectorConfig>
    {
        /// <summary>
        /// These fields have no access modifier and so are private. Each instance builds its own
        /// three values with identical constructor arguments, written fully qualified rather than
        /// through the using directive.
        /// </summary>
        Core.ComplexValue.ComplexFloatValue power = new Core.ComplexValue.ComplexFloatValue(1, true, null);
        Core.ComplexValue.ComplexFloatValue disableRadius = new Core.ComplexValue.ComplexFloatValue(1, true, null);
        Core.ComplexValue.ComplexFloatValue externalRadius = new Core.ComplexValue.ComplexFloatValue(1, true, null);
        
        public WarpAffector(WarpAffectorConfig config) : base(config)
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
