/*
 * The affector that the serf wall damage config creates. Its start, update and dispose hooks have
 * empty bodies, so attaching it changes nothing on its own.
 */
using UnityEngine;
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    public class RabbitUltSerfWallDamageAffector : BaseAffector<RabbitUltSerfWallDamageAffectorConfig>
    {
        const string KEY_LAST_HIT_TIME = "RabbitUltLastHitByWallTime";
        const string KEY_COUNT_ENTERED = "RabbitUltCountEntered";
        const float fault = .01f;

        private Aspects.UpdateTimeout tickTimeout;

        public RabbitUltSerfWallDamageAffector(RabbitUltSerfWallDamageAffectorConfig config) : base(config) { }

        protected override void CustomStart() { }

        protected override void CustomUpdate()
        {
        }

        protected override void CustomDispose() { }
    }
}
