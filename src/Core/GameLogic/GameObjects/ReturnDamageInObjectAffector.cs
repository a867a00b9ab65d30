/*
 * Affector bound to ReturnDamageInObjectAffectorConfig. The start, update and dispose overrides
 * and the StartAura and DisposeAura helpers all have empty bodies, so this class adds no behaviour
 * of its own to BaseAffector.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using JetBrains.Annotations;
using System.Numerics;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public class ReturnDamageInObjectAffector : BaseAffector<ReturnDamageInObjectAffectorConfig>
    {
        public ReturnDamageInObjectAffector(ReturnDamageInObjectAffectorConfig config) : base(config)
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

        protected void StartAura()
        {
            
        }

        protected void DisposeAura()
        {

        }
    }
}
