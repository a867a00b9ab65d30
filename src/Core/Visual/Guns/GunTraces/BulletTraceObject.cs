/*
 * Moves a pooled bullet trace in a straight line from a start point toward an end point, at a
 * speed drawn per shot from TraceSpeed. Once it has covered the distance, it goes back to the
 * object factory cache. Each enable can also rescale the visible Content by a random factor.
 */
using UnityEngine;

namespace Core.Visual.Guns.GunTraces
{
    public class BulletTraceObject : BaseTraceObject
    {
	
        [SerializeField]
        public Vector2 TraceSpeed;
        
        [SerializeField]
        protected GameObject Content;

        /// <summary>
        /// Total width of the scale spread: 0.4 gives multipliers between 0.8 and 1.2.
        /// </summary>
        [SerializeField]
        public float ScaleRandomFactor;

        protected float Speed;

        protected float Dist;

        /// <summary>
        /// Remembers the original Content scale on first enable, so each reuse from the cache
        /// scales from that value instead of compounding.
        /// </summary>
        private Vector3? initScale;

        public override void Initialize(Vector3 startPos, Vector3 endPos)
        {
            transform.position = startPos;
            var fwd = endPos - startPos;
            transform.forward = fwd;
            Dist = fwd.magnitude;
            Speed = CalculateTraceSpeed();
        }

        protected void OnEnable()
        {
            if (ScaleRandomFactor > float.Epsilon && Content != null)
            {
                if (!initScale.HasValue)
                {
                    initScale = Content.transform.localScale;
                }
                Content.transform.localScale = initScale.Value * Random.Range(1 - ScaleRandomFactor * 0.5f, 1 + ScaleRandomFactor * 0.5f);
            }
        }

        protected virtual void Update()
        {
            Move();
            // Move runs first, so the final frame can carry the trace up to one step past endPos
            // before it is cached.
            if (Dist < 0.0f)
                SharedSingletons.Game.Factories.GameObjectFactory.SendToCache(this);
        }

        protected void Move()
        {
            var spd = Speed * Time.deltaTime;
            transform.position += transform.forward * spd;
            Dist -= spd;
        }

        protected float CalculateTraceSpeed()
        {
            // Example: TraceSpeed (10, 20) with Random.value 0.25 gives 10 + 0.25 * 10 = 12.5
            // units per second.
            return this.TraceSpeed.x + Random.value * (this.TraceSpeed.y - this.TraceSpeed.x);
        }
    }
}
