/*
 * Makes a grenade settle on the ground. On the first collision with an object whose layer is in
 * the config's ground mask, it swaps the owner's movement to ToPointMovableAspect and sends it to
 * the nearest NavMesh point within 10 units, raised by 0.2. The movingToGround flag limits this to
 * once until Release resets it.
 */
using Core.GameLogic.Aspects.Aspects;
using UnityEngine;
using UnityEngine.AI;

namespace Core.GameLogic.Aspects
{
    public class GrenadeControllAspect : BaseAspect, IGrenadeControllAspect
    {


        public override void AllAspectsStarted()
        {
            var collisionAspect = this.Owner.GetActiveAspect<ICollisionAspect>();
            if (collisionAspect != null)
            {
                collisionAspect.OnObjectEnter += this.OnObjectEnter;
            }
        }

        public override void Release()
        {
            this.movingToGround = false;
            var collisionAspect = this.Owner.GetActiveAspect<ICollisionAspect>();
            if (collisionAspect != null)
            {
                collisionAspect.OnObjectEnter -= this.OnObjectEnter;
            }
        }

        private void OnObjectEnter(GameObject obj)
        {
            if (this.movingToGround)
            {
                return;
            }

            // True only if the layer's bit is already in the mask: mask 0b100 with layer 2 gives
            // 4|4 == 4, while layer 3 gives 4|8 = 12.
            if((this.Config.GraundLayerMask | 1 << obj.layer) == this.Config.GraundLayerMask)
            {
                this.MoveToGround();
            }
        }

        private void MoveToGround()
        {
            // Set before sampling, so a failed NavMesh search is not retried on later collisions.
            this.movingToGround = true;

            NavMeshHit myNavHit;
            int area = 1 << 0;

            if (NavMesh.SamplePosition(this.Owner.Position, out myNavHit, 10, area))
            {
                this.Owner.SetActiveAspect<IMovableAspect, ToPointMovableAspect>();
                ((ToPointMovableAspect)this.Owner.GetActiveAspect<IMovableAspect>()).SetDestination(myNavHit.position + Vector3.up*0.2f);
            }
        }

        private bool movingToGround;

        private Configs.GrenadeControllAspectConfig Config => this.GetConfig<Configs.GrenadeControllAspectConfig>();
    }
}
