/*
 * Draws a siphon effect between the caster and the affected owner. Start spawns the configured
 * particle for the caster and grabs its HealGunParticleHelper. Each update moves the particle to
 * the caster's collider center and aims it at a point on the owner's collider, and dispose hides
 * and destroys it. Unless both the particle object and the helper were obtained, update and
 * dispose do nothing.
 */
using Core.Visual.Guns.GunMuzzleFlash;
using Core.Visual.Particles;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public class SiphoneVisualAffector : BaseAffector<SiphoneVisualAffectorConfig>
    {
        private IGameObject Owner;

        /// <summary>
        /// Fraction of the owner's estimated radius by which the beam end is moved from the owner's
        /// center toward the helper.
        /// </summary>
        private const float TARGET_OFFCET_FACTOR = 0.83f;

        [CanBeNull] private HealGunParticleHelper particleHelper;
        [CanBeNull] private IParticleObject particleObject;

        public SiphoneVisualAffector(SiphoneVisualAffectorConfig config, IGameObject owner) : base(config)
        {
            Owner = owner;
        }

        protected override void CustomStart()
        {
            // A missing particle or caster visual root is logged and leaves both fields null,
            // which turns the later hooks into no-ops.
            if (Config.ParticleSiphone == null)
            {
                Debug.LogErrorVisuals("Нет партикла в SiphoneVisualAffector: " + Config.name);
                return;
            }

            if(Caster?.VisualRootTransform == null)
            {
                Debug.LogErrorVisuals("не могу найти IVisualTransform что бы реализовать SiphoneVisualAffector");
                return;
            }

            // Created at the caster's visual root and attached to it.
            particleObject = Config.ParticleSiphone.SimpleCreateParticleObject(
                Caster.VisualRootTransform,
                Caster
            );

            if (particleObject != null)
            {
                // The helper must sit on the spawned particle's own GameObject, since GetComponent
                // does not search children.
                particleHelper = particleObject.gameObject.GetComponent<HealGunParticleHelper>();
                if (particleHelper == null)
                {
                    Debug.LogErrorVisuals("particle is not affector! or missed! config: " + Config.name + $" fx config: {Config.ParticleSiphone?.name}"); 
                }
            }
        }

        protected override void CustomUpdate()
        {
            if (particleHelper == null || particleObject == null)
                return;

            // Once the owner is gone, the effect is hidden and destroyed instead of aimed.
            if(Owner == null)
            {
                particleHelper.Show = false;
                particleObject.Destroy();
                return;
            }

            particleObject.transform.position = Caster.Collider.bounds.center;

            var targetPoint = Owner.Collider.bounds.center;
            // Average of the half-widths on x and z, used as an approximate radius. A 2 by 4
            // footprint gives (2 + 4) / 4 = 1.5.
            var targetRadiusPoint = (Owner.Collider.bounds.size.x + Owner.Collider.bounds.size.z) / 4;

            // Moves the end point from the owner's center toward the helper's position. With
            // radius 1.5 it lands 1.5 × 0.83 = 1.245 units out, on the side facing the helper.
            targetPoint += (particleHelper.transform.position - targetPoint).normalized * targetRadiusPoint * TARGET_OFFCET_FACTOR;

            particleHelper.SetTargetPoint(targetPoint);

            particleHelper.Show = true;
        }

        protected override void CustomDispose()
        {
            if (particleHelper == null || particleObject == null)
                return;

            particleHelper.Show = false;
            particleObject.Destroy();
        }
    }
}
