/*
 * Draws hit traces for an area-of-effect gun when it fires. On the Shoot fire phase, SpawnTraces
 * reads the AOE radius from the gun's damage module config and walks each live target held by the
 * owner's fire control aspect. For each target, SpawnTracesFrom scans every object with a health
 * aspect and spawns a trace from that target to each non-allied object that passes the radius
 * check. Both trace endpoints come from GetObjectPoint, which prefers collider bounds centres.
 */
using Core.GameLogic.Guns;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Visual.Guns.GunHits
{
    public class GunToTargetAOEHitEffects : GunVisualPartBase
    {
        public GunToTargetAOEHitEffects(GunVisualObject gun, GunToTargetAOEHitEffectsConfig config)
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
            if (newPhase != Core.GameLogic.Aspects.FireAspects.FirePhase.Shoot)
            {
                return;
            }
            SpawnTraces();
        }
        
        protected void SpawnTraces()
        {
            // This local shadows the config field: it is the damage module config, which supplies
            // the radius, while SpawnTrace reads TracePrefab from the field.
            var config = Gun.Gun.GunConfig.DamageModuleConfig as GunToTargetAOEDamageModuleConfig;
            
            if (config == null)
            {
                Debug.LogErrorVisuals($"Нет дамаг модуля или модуль не является {nameof(GunToTargetAOEDamageModuleConfig)}");
                return;
            }

            var fireControlAspect = Owner.GetActiveAspect<Core.GameLogic.Aspects.FireAspects.IFireControlAspect>();
            if (fireControlAspect?.Targets == null)
            {
                return; 
            }
            
            foreach (var aspectTarget in fireControlAspect.Targets)
            {
                if (aspectTarget == null || aspectTarget.IsDestroyed)
                {
                    continue;
                }
                SpawnTracesFrom(aspectTarget, config.AOERadius);
            }
        }

        protected void SpawnTracesFrom(IGameObject fromTarget, float radius)
        {
            SharedSingletons.Game.ModeData.ObjectsContainer.ForEach<Core.GameLogic.Aspects.IHealthAspect>(aspect =>
            {
                // Objects that MathHelper.IsPointOutsideDistance reports as outside the radius
                // around the target are skipped.
                if (MathHelper.IsPointOutsideDistance(fromTarget.Position, aspect.Owner.Position, radius))
                {
                    return;  //расстояние больше радиуса, выходим
                }

                // Objects allied to the gun's owner are skipped, so any object that is not allied
                // gets a trace.
                if (TeamRelations.Allied.IsValidFor(Owner, aspect.Owner))
                {
                    return;
                }
                
                SpawnTrace(fromTarget, aspect.Owner);
            });
        }
        
        protected void SpawnTrace(IGameObject from, IGameObject to)
        {
            // The trace is spawned at the origin and is placed only through Initialize; if the
            // factory object is not a BaseTraceObject, the cast yields null and no trace is drawn.
            var trace = SharedSingletons.Game.Factories.GameObjectFactory.CreateObject(Vector3.zero, Quaternion.identity, config.TracePrefab) as GunTraces.BaseTraceObject;
            trace?.Initialize(GetObjectPoint(from), GetObjectPoint(to));
        }

        protected Vector3 GetObjectPoint(IGameObject obj)
        {
            // Objects without a collider fall back to their position, so a trace still has an
            // endpoint.
            var col = obj.Collider;
            if (col is null)
            {
                return obj.Position;
            }
            return col.bounds.center;
        }

        private readonly GunToTargetAOEHitEffectsConfig config;
    }
}
