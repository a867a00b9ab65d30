/*
 * Affector that declares a teleport time and a teleport flag; its start, update and dispose hooks
 * have empty bodies.
 */
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public class TeleportAffector : BaseAffector<TeleportAffectorConfig>
    {
        private float preTimeTeleport;
        private bool isTeleport;

        public TeleportAffector(TeleportAffectorConfig config) : base(config)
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
