/*
 * Specialises the affector base on ImmuneAffectorConfig with empty start, dispose and update
 * overrides. Debug in this file resolves to Core.Debug, not to UnityEngine's.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Debug = Core.Debug;
using UnityEngine;
using Core.ComplexValue;
using Core.GameLogic.Behaviours;

namespace Core.GameLogic.GameObjects
{
    //IMMUNE AFFECTOR
    public class ImmuneAffector : BaseAffector<ImmuneAffectorConfig>
    {
        public ImmuneAffector(ImmuneAffectorConfig config) : base(config)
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
