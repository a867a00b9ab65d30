/*
 * Extends the bullet trace with a TrailRenderer. While in flight it moves like the base trace; on
 * arrival it hides the bullet body and waits out the trail's time, so the trail can fade before
 * the object returns to the factory cache.
 */
using Core.Factories;
using Debug = Core.Debug;
using UnityEngine;

namespace Core.Visual.Guns.GunTraces
{
    public class BulletWithTrace : BulletTraceObject
    {
        [SerializeField]
        protected TrailRenderer Trail;
        
        private enum FlyState
        {
            Disabled,
            InFly,
            InTrail,
        }

        /// <summary>
        /// Starts as Disabled, the enum's default value, in which Update does nothing until
        /// Initialize switches to InFly.
        /// </summary>
        private FlyState state;
        
        private float time;
        
        public override void Initialize(Vector3 startPos, Vector3 endPos)
        {
            base.Initialize(startPos, endPos);
            Content?.SetActive(true);
            Trail?.Clear();
            state = FlyState.InFly;
        }

        /// <summary>
        /// Replaces the base Update entirely, so the base rule of caching as soon as Dist drops
        /// below zero does not apply here.
        /// </summary>
        protected override void Update()
        {
            switch (state)
            {
                case FlyState.InFly:
                    if (Dist > 0.0f)
                        Move();
                    if (Dist <= 0)
                    {
                        Content?.SetActive(false);
                        // Trail.time is how long trail points persist, so this countdown lets the
                        // last segment fade out.
                        time = Trail.time;
                        state = FlyState.InTrail;
                    }
                    break;
                case FlyState.InTrail:
                    time -= Time.deltaTime;
                    if (time < 0)
                    {
                        SharedSingletons.Game.Factories.GameObjectFactory.SendToCache(this);
                        // Disabled stops further Update work, so the object is sent to the cache
                        // only once.
                        state = FlyState.Disabled;
                    }
                    break;
            }
        }
    }
}
