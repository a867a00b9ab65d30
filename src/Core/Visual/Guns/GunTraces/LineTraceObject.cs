/*
 * Draws a shot as a straight LineRenderer segment between two points, then returns the object to
 * the factory cache after about lifeTime seconds.
 */
using Core.Factories;
using UnityEngine;

namespace Core.Visual.Guns.GunTraces
{
    public class LineTraceObject : BaseTraceObject
    {
        [SerializeField, Tooltip("Лайн рендер которому будт устанавливаться начальная и конечная точки")]
        private LineRenderer lineRenderer;

        [SerializeField, Tooltip("Время жизни данного трейла")] private float lifeTime = 0.3f;

// время жизни трейла
        private float remainingTime;

        public override void Initialize(Vector3 startPos, Vector3 endPos)
        {
            lineRenderer.SetPosition(0, startPos);
            lineRenderer.SetPosition(1, endPos);
            remainingTime = lifeTime;
        }

        protected void Update()
        {
            // Checked before the decrement, so the line stays up until the update after
            // remainingTime first goes negative. The return keeps a cached object from ticking
            // further.
            if (remainingTime < 0)
            {
                SharedSingletons.Game.Factories.GameObjectFactory.SendToCache(this);
                return;
            }

            remainingTime -= Time.deltaTime;
        }
    }
}
