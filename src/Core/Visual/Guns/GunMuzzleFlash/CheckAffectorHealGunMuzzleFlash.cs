/*
 * Drives a heal-beam muzzle effect. The constructor spawns a line particle from the config's
 * HealGunFxConfig, and every update either aims it at the owner's current fire-control target or
 * hides it. Two flags gate the beam. IsFiring follows StartFire and StopFire, but only when
 * PlayingType is OnShootingStart. isPerform tracks whether the owner carries at least one affector
 * matching AffectorConfig; it is recomputed on activation and kept current by affector add and
 * remove events. Disabling the gun clears IsFiring, resets isPerform to true and hides the beam.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    public class CheckAffectorHealGunMuzzleFlash : GunMuzzleFlashBase
    {
        /// <summary>
        /// Typed copy of the config; the heal-specific settings (HealGunFxConfig, PlayingType,
        /// AffectorConfig) are read from here rather than from baseConfig.
        /// </summary>
        private CheckAffectorHealGunMuzzleFlashConfig config;
        //offset = 0.5f - это фактический центр таргета, хотим чтобы эффект не касался и был чуть выше таргета
        private const float TARGET_OFFCET_FACTOR = 0.5f + 0.32f;
        /// <summary>
        /// Component on the spawned beam particle. It stays null when HealGunFxConfig is missing or
        /// the particle lacks ILineMuzzleFlash, and then OnUpdate does nothing after the base
        /// update.
        /// </summary>
        protected ILineMuzzleFlash particleHelper;
        protected bool IsFiring;
        /// <summary>
        /// Stays true unless an AffectorConfig is set and the owner has no matching affector; with
        /// no AffectorConfig it is never cleared.
        /// </summary>
        protected bool isPerform;

        public CheckAffectorHealGunMuzzleFlash(GunVisualObject gun, CheckAffectorHealGunMuzzleFlashConfig config) : base(
            gun, config)
        {
            isPerform = true;
            this.config = config;
            // Spawned at the owner's position and rotation; the null-conditional means no beam is
            // created when HealGunFxConfig is unset.
            var particleObject = config.HealGunFxConfig?.SimpleCreateParticleObject(Owner.Position,
                Owner.transform.rotation, Owner);

            if (particleObject != null)
            {
                AddParticleToHierarchy(particleObject);
                Particles.Add(particleObject);
                particleHelper = particleObject.gameObject.GetComponent<ILineMuzzleFlash>();

                if (particleHelper == null)
                {
                    // The particle stays in Particles even in this case; only the beam logic is
                    // switched off, because particleHelper is null.
                    Debug.LogErrorVisuals("particle is not ILineMuzzleFlash! or missed! config: " + config.name +
                                          " fx config: " +
                                          config.HealGunFxConfig?.name);
                }
            }
        }

        /// <summary>
        /// Base particle creation runs only when the base ParticleConfig is set; the beam itself
        /// comes from HealGunFxConfig in the constructor, not from here.
        /// </summary>
        protected override void CreatParticle()
        {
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

            // Hidden on every update while either flag is off, so the beam never lingers after
            // firing stops or the affector is gone.
            if (!IsFiring || !isPerform)
            {
                particleHelper.Show = false;
                return;
            }

            var fireControl = Gun.Owner.GetActiveAspect<IFireControlAspect>();
            if (fireControl?.CurrentActiveTarget == null)
            {
                particleHelper.Show = false;
                return;
            }

            var targetPosition = fireControl.CurrentActiveTarget.Collider.bounds.center;
            // Average of the x and z half-extents, used as a rough horizontal radius of the
            // target.
            var size = (fireControl.CurrentActiveTarget.Collider.bounds.size.x + fireControl.CurrentActiveTarget.Collider.bounds.size.z) / 4.0f;

            // Pulls the end point back from the bounds centre toward the beam's origin by radius
            // times TARGET_OFFCET_FACTOR. Example: bounds of 2 by 2 in x and z give size (2 + 2) /
            // 4 = 1 and a pull of 0.82 units.
            targetPosition +=
                (particleHelper.transform.position - targetPosition).normalized * size * TARGET_OFFCET_FACTOR;

            particleHelper.SetTargetPoint(targetPosition, false);
            particleHelper.Show = true;
        }

        protected override void OnFirePhaseChanged(FirePhase newPhase)
        {
            base.OnFirePhaseChanged(newPhase);

            switch (newPhase)
            {
                case FirePhase.StartFire:
                    // With any other PlayingType this class never sets IsFiring, so the beam stays
                    // hidden.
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
            IsFiring = false;
            // isPerform returns to true here; OnActivate recomputes it from the affector count
            // when ActivateGun is next called.
            isPerform = true;

            if (particleHelper != null)
            {
                particleHelper.Show = false;
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            if (config.AffectorConfig != null)
            {
                var receiveAffectorAspect = Owner.GetActiveAspect<IReceiveAffectorAspect>();
                var count = receiveAffectorAspect.CountOfAffectors(config.AffectorConfig);
                // Re-reads the live count so the flag matches the affectors present at activation.
                isPerform = count > 0;
            }
        }

        protected override void OnAddAffector(IAffector affector)
        {
            base.OnAddAffector(affector);

            if (config.AffectorConfig != null && affector.Config.Equals(config.AffectorConfig))
            {
                isPerform = true;
            }
        }

        protected override void OnRemoveAffector(IAffector affector)
        {
            base.OnRemoveAffector(affector);

            // Clears the flag only once no matching affector remains, so removing one of several
            // stacked copies keeps the beam on.
            if (config.AffectorConfig != null && affector.Config.Equals(config.AffectorConfig) &&
                Owner.GetActiveAspect<IReceiveAffectorAspect>().CountOfAffectors(config.AffectorConfig) <= 0)
            {
                isPerform = false;
            }
        }
    }
}
