/*
 * Spawns one trace object per call. The trace is aimed at a given target or, without one, along
 * the owner's facing, cut at the first raycast hit within the gun's damage range. Target and
 * facing directions get the configured horizontal spread. A trace is created only when the
 * resulting length is positive and the owner, target or end point is visible through fog of war.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using UnityEngine;

namespace Core.Visual.Guns.GunTraces
{
    public class GunLongRangeTracesController : GunTracesControllerBase
    {
        private readonly GunLongRangeTracesControllerConfig controllerConfig;

        public GunLongRangeTracesController(GunLongRangeTracesControllerConfig controllerConfig, GunVisualObject gun)
            : base(controllerConfig, gun)
        {
            this.controllerConfig = controllerConfig;
        }

        /// <summary>
        /// Called from the base constructor through the Owner setter, before this constructor
        /// assigns controllerConfig; anything added here must not rely on it.
        /// </summary>
        protected override void AfterChangeOwner()
        {
        }

        protected override void SpawnTrace(IGameObject target)
        {
            var backPoint = GetColliderCentr();
            // Fallback used when there is no target and no face-direction aspect; this path gets
            // no spread.
            var direaction = spawnTransform.forward;
            float targetDistance;
            
            if (target != null)
            {
                direaction = GetSpread(MathHelper.CalculateTargetFireDirection(Owner, target, true));
                // Measured from the collider centre, not from spawnTransform, and the trace is
                // then drawn that length from the spawn point.
                targetDistance = MathHelper.Distance(backPoint, target.Position);
            }
            else
            {
                var faceDirectionAspect = Owner.GetActiveAspect<IFaceDirectionAspect>();
                
                if (faceDirectionAspect != null)
                {
                    direaction = GetSpread(faceDirectionAspect.FaceDirection);
                }

                targetDistance = GetRayCastDistace(backPoint, direaction, gun.Gun.DamageRange);
                // The ray started at the collider centre but the trace starts at the spawn point,
                // so the optional corrector shortens the length by the gap between them.
                targetDistance -= CalculateDistanceCorrector();
            }


            if (targetDistance > 0.0f)
            {
                var startPoint = spawnTransform.position;
                var endPoint = startPoint + direaction * targetDistance;

                if (!IsVisible(target, endPoint))
                {
                    return;
                }

                // Created at the origin and positioned by Initialize; a prefab that is not a
                // BaseTraceObject yields null, and nothing is shown.
                var trace = SharedSingletons.Game.Factories.GameObjectFactory
                    .CreateObject(Vector3.zero, Quaternion.identity, controllerConfig.TracePrefab) as BaseTraceObject;
                trace?.Initialize(startPoint, endPoint);
            }
        }
    }
}
