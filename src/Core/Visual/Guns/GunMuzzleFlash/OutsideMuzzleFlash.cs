/*
 * Spawns a one-off muzzle flash particle at each StartAttack fire phase, when a particle is
 * configured and IsVisible accepts the owner. With an offsets config, the particle is placed by
 * CalculateOffcet and turned to look along the owner's face direction, or along its transform
 * forward when no face direction aspect is active. Without an offsets config, it spawns at the
 * owner's position and rotation.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.Guns;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    public class OutsideMuzzleFlash : GunVisualPartBase
    {
        [UsedImplicitly]
        public OutsideMuzzleFlash(GunVisualObject gun, OutsideMuzzleFlashConfig config)
            : base(gun, config)
        {
            this.config = config;
        }

        protected override void AfterChangeOwner()
        {

        }

        protected override void OnRelease()
        {

        }

        protected override void OnDisableGun()
        {

        }
        
        protected override void OnUpdate()
        {

        }

        protected override void OnFirePhaseChanged(Core.GameLogic.Aspects.FireAspects.FirePhase newPhase)
        {
            if (newPhase == Core.GameLogic.Aspects.FireAspects.FirePhase.StartAttack)
            {
                SpawnParticle();
            }
        }

        protected void SpawnParticle()
        {
            if (config.Particle == null)
            {
                return;
            }
            
            // A flash for an owner that IsVisible rejects is skipped outright, not deferred.
            if (!IsVisible(Owner))
            {
                return;
            }
            
            if (config.OffcetsConfig != null)
            {
                // The same direction serves both as input to the offset calculation and as the
                // particle's forward.
                var targetPoint = Owner.GetActiveAspect<IFaceDirectionAspect>()?.FaceDirection ?? ((IHasTransform)Owner).transform.forward;
                var offcet = config.OffcetsConfig.CalculateOffcet(Owner, targetPoint);

                config.Particle.SimpleCreateParticleObject(
                    offcet,
                    Quaternion.LookRotation(targetPoint),
                    Owner);
            }
            else
            {
                config.Particle.SimpleCreateParticleObject(
                    Owner.Position,
                    ((IHasTransform)Owner).transform?.rotation ?? Quaternion.identity,
                    Owner);
            }
        }

        private OutsideMuzzleFlashConfig config;
    }
}
