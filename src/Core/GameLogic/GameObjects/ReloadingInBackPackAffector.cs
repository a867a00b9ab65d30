/*
 * Affector bound to ReloadingInBackPackAffectorConfig. Its start, update and dispose hooks all
 * have empty bodies, so applying or removing it has no effect within this class.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using UnityEngine;
using static UnityEngine.ParticleSystem;

namespace Core.GameLogic.GameObjects
{
    public class ReloadingInBackPackAffector : BaseAffector<ReloadingInBackPackAffectorConfig>
    {
        private BoolModificator increaseModificatorFire;

        public ReloadingInBackPackAffector(ReloadingInBackPackAffectorConfig config) : base(config)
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
