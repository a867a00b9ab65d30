/*
 * Specialises the affector base on ImpulseAffectorConfig; the constructor passes the config up,
 * and the start, dispose and update overrides have empty bodies.
 */
using Core.Groups;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public class ImpulseAffector : BaseAffector<ImpulseAffectorConfig>
    {
        public ImpulseAffector(ImpulseAffectorConfig config) : base(config)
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
