/*
 * Adds a beam to the heal gun's muzzle flash that follows the current target. The constructor
 * spawns the beam particle, adds it to the shared Particles set and looks up its ILineMuzzleFlash
 * component. Fire phases set IsFiring. Each OnUpdate then either hides the beam or moves its end
 * to a point near the target's collider.
 */
using Core.FogOfWar.Faders;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using Core.Visual.Particles;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    public class HealGunMuzzleFlash : GunMuzzleFlashBase
    {
        [UsedImplicitly]
        public HealGunMuzzleFlash(GunVisualObject gun, HealGunMuzzleFlashConfig config) : base(gun, config)
        {
            this.config = config;
            
            // This runs after the base constructor, so the beam is added after the optional base
            // flash and is played, stopped and destroyed along with it.
            var particle = config.HealGunFxConfig?.SimpleCreateParticleObject(
                Owner.Position,
                ((IHasTransform)Owner).transform.rotation,
                Owner);
            if (particle != null)
            {
                AddParticleToHierarchy(particle);

                Particles.Add(particle);

                this.particleHelper = particle.gameObject.GetComponent<ILineMuzzleFlash>();
                if (this.particleHelper == null)
                {
                    Debug.LogErrorVisuals("particle is not ILineMuzzleFlash! or missed! config: " + config.name +  " fx config: " + config.HealGunFxConfig?.name);
                }
            }
        }

        protected override void CreatParticle()
        {
            // Unlike the base, a missing ParticleConfig returns silently here and logs nothing,
            // leaving the beam as the only effect.
            if (baseConfig.ParticleConfig == null)
            {
                return;
            }
            base.CreatParticle();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (particleHelper == null)
            {
                return;
            }

            if (!IsFiring)
            {
                particleHelper.Show = false;
                return;
            }

            // The beam is hidden whenever the owner has no active fire control aspect or no
            // current target.
            var aspect = Gun.Owner.GetActiveAspect<IFireControlAspect>();
            if (aspect?.CurrentActiveTarget == null)
            {
                particleHelper.Show = false;
                return;
            }

            // The end point is pulled from the collider centre toward the muzzle by 0.82 of the
            // target's average half-width. For example, a 2 by 2 footprint gives targetSize = (2 +
            // 2) / 4 = 1, so the point sits 0.82 units in front of the centre.
            var newPos = aspect.CurrentActiveTarget.Collider.bounds.center;
            var targetSize = (aspect.CurrentActiveTarget.Collider.bounds.size.x + 
                              aspect.CurrentActiveTarget.Collider.bounds.size.z) / 4;
            newPos += (particleHelper.transform.position - newPos).normalized * targetSize * TARGET_OFFCET_FACTOR;

            particleHelper.SetTargetPoint(newPos);
            particleHelper.Show = true;
        }

        protected override void OnFirePhaseChanged(FirePhase newPhase)
        {
            base.OnFirePhaseChanged(newPhase);
            
            switch (newPhase)
            {
                case FirePhase.StartFire:
                    // IsFiring changes only for the OnShootingStart playing type; this class never
                    // sets it for any other type.
                    if (config.PlayingType == GunMuzzleFlashPlayingType.OnShootingStart)
                    {
                        IsFiring = true;
                    }
                    break;
                case FirePhase.StopFire:
                    if (config.PlayingType == GunMuzzleFlashPlayingType.OnShootingStart)
                    {
                        IsFiring = false;
                    }
                    break;
            }
        }

        protected override void OnDisableGun()
        {
            base.OnDisableGun();

            // The flag is cleared here so the next OnUpdate keeps the beam hidden until a new
            // StartFire.
            IsFiring = false;
            if (particleHelper != null)
                particleHelper.Show = false;
        }

        private const float TARGET_OFFCET_FACTOR = 0.82f;

        protected ILineMuzzleFlash particleHelper;
        protected bool IsFiring;
        
        private HealGunMuzzleFlashConfig config;
    }
}
