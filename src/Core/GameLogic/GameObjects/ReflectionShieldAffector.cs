/*
 * Specialises the affector base on ReflectionShieldAffectorConfig and passes the config up through
 * the constructor; the start, update and dispose overrides have empty bodies.
 */
using Core.ComplexValue;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public class ReflectionShieldAffector : BaseAffector<ReflectionShieldAffectorConfig>
    {
        /// <summary>
        /// Private per-instance value, created together with the object.
        /// </summary>
        private ComplexFloatValue percentValue = new ComplexFloatValue(1, true, null);

        public ReflectionShieldAffector(ReflectionShieldAffectorConfig config) : base(config)
        {
        }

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
