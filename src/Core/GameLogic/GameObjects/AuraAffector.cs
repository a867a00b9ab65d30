/*
 * Specialises the affector base on AuraAffectorConfig. The constructor passes the config up, and
 * the start, update and dispose overrides have empty bodies, so this type adds no behaviour of its
 * own.
 */
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    //AURA AFFECTOR
    public class AuraAffector : BaseAffector<AuraAffectorConfig>
    {
        public AuraAffector(AuraAffectorConfig config) : base(config)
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
