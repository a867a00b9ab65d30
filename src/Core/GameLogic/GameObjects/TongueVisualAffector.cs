/*
 * Draws a timed line from the caster to the affected object. Start spawns a trace particle and
 * sets both line ends once. Update counts the lifetime down and destroys the particle once it runs
 * out, and dispose also destroys it.
 */
using UnityEngine;
using Core.Visual.Particles;

namespace Core.GameLogic.GameObjects
{
    public class TongueVisualAffector : BaseAffector<TongueVisualAffectorConfig>
    {
        private IGameObject Owner;

        private LineRenderer lineRenderer;
        private IParticleObject particleObject;

        private float remainingTime;

        private int count;

        public TongueVisualAffector(TongueVisualAffectorConfig config, IGameObject owner) : base(config)
        {
            Owner = owner;
            remainingTime = Config.LifeTimeLine;
        }

        protected override void CustomStart()
        {
            // With no caster, no particle is made, so the later Destroy calls find null and do
            // nothing.
            if (Caster == null)
                return;

            particleObject = Config.TracePrefab.SimpleCreateParticleObject(Caster.Collider.bounds.center, Caster.GetRotationSmart(), Caster);
            lineRenderer = particleObject.gameObject.GetComponentInChildren<LineRenderer>();
            var targetPosition = Config.Offset.CalculateOffcet(Caster, Caster.GetDirectionSmart());
            lineRenderer.SetPosition(0, targetPosition);
            lineRenderer.SetPosition(1, Owner.Collider.bounds.center);
        }

        protected override void CustomUpdate()
        {
            // The check comes before the decrement. With LifeTimeLine 0.5 and 0.2 second frames,
            // the time goes 0.3, 0.1, -0.1, and the particle is destroyed on the fourth update.
            if (remainingTime < 0)
            {
                particleObject?.Destroy();
                return;
            }
            remainingTime -= Time.deltaTime;
        }

        protected override  void CustomDispose()
        {
            particleObject?.Destroy();
        }
    }
}
