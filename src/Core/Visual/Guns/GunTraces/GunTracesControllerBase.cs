/*
 * Base for gun parts that spawn shot traces. It turns fire phases into TryShoot calls, either once
 * per StartAttack (EachShot) or on every update while firing (ContinuousFire), and throttles them
 * with MinSpawnDelay. TryShoot hands each live target, or null, to the subclass's SpawnTrace.
 * Static and protected helpers supply the spawn transform, raycast length, collider centre,
 * distance correction and spread.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using UnityEngine;

namespace Core.Visual.Guns.GunTraces
{
    public abstract class GunTracesControllerBase : GunVisualPartBase
    {
        public const string TRACES_SPAWN_POINT = "TracesSpawnPoint";

        /// <summary>
        /// Находит стрельющую точку из префаба кастомного юнита, в основном, это кость в руке
        /// <remarks>
        /// Если точка не найдена, в качестве источника эффекта используется трансформ пушки
        /// </remarks>
        /// </summary>
        public static Transform GetTracesSpawnTransform(IGameObject owner, GunVisualObject gun)
        {
            return SkinnedMeshBuildHelper.FindDescendentTransform(searchTransform: owner.transform,
                descendantName: TRACES_SPAWN_POINT) ?? gun.transform;
        }

        /// <summary>
        /// Returns the distance to the first collider hit along the ray, or maxDistance when
        /// nothing is hit within it. Example: a wall 7 units away with maxDistance 20 returns 7.
        /// </summary>
        public static float GetRayCastDistace(Vector3 startPoint, Vector3 direction, float maxDistance)
        {
            RaycastHit rayCastHit;

            if (Physics.Raycast(
                new Ray(startPoint, direction),
                out rayCastHit,
                maxDistance))
            {
                return rayCastHit.distance;
            }

            return maxDistance;
        }

        /// <summary>
        /// Resolved once in the constructor; later owner changes do not re-resolve it.
        /// </summary>
        protected readonly Transform spawnTransform;
        protected readonly GunVisualObject gun;
        private readonly GunTracesControllerBaseConfig controllerConfig;
        /// <summary>
        /// Set by StartFire and cleared by StopFire or StartReloading; only the ContinuousFire path
        /// reads it.
        /// </summary>
        private bool isFiring;
        /// <summary>
        /// Time.time before which TryShoot spawns nothing.
        /// </summary>
        private float nextPermitSpawnTime;

        protected GunTracesControllerBase(GunTracesControllerBaseConfig controllerConfig, GunVisualObject gun) : base(
            gun, controllerConfig)
        {
            this.controllerConfig = controllerConfig;
            this.gun = gun;
            spawnTransform = GetTracesSpawnTransform();
        }

        protected override void OnRelease()
        {
        }
        protected override void OnDisableGun()
        {
        }
        protected override void OnFirePhaseChanged(FirePhase newPhase)
        {
            switch (newPhase)
            {
                case FirePhase.StopFire:
                case FirePhase.StartReloading:
                    isFiring = false;
                    break;
                case FirePhase.StartFire:
                    isFiring = true;
                    break;
                case FirePhase.StartAttack:
                    // EachShot spawns once per StartAttack, still subject to MinSpawnDelay.
                    if (controllerConfig.SpawnType == TracesSpawnType.EachShot)
                    {
                        TryShoot();
                    }

                    break;
                case FirePhase.FinishReloading:
                    break;
                case FirePhase.Shoot:
                    break;
                case FirePhase.BreakReloading:
                    break;
                // Any phase not listed above only logs an error, so new FirePhase values need a
                // case here.
                default:
                    Debug.LogError("Not implemented FirePhase: " + newPhase);
                    break;
            }
        }
        protected override void OnUpdate()
        {
            if (isFiring && controllerConfig.SpawnType == TracesSpawnType.ContinuousFire)
            {
                TryShoot();
            }
        }

        abstract protected void SpawnTrace(IGameObject target);

        protected float CalculateDistanceCorrector()
        {
            // The spawn point can sit away from the collider centre, for example on a hand bone.
            // This returns that gap, so raycast lengths measured from the centre can be shortened
            // to match.
            if (controllerConfig.RayCastDistanceCorrector)
            {
                return (spawnTransform.position - GetColliderCentr()).magnitude;
            }

            return 0;
        }

        protected Transform GetTracesSpawnTransform()
        {
            return GetTracesSpawnTransform(Owner, gun);
        }

        protected Vector3 GetColliderCentr()
        {
            var collider = Owner.Collider;
            // Falls back to Owner.Position when the owner has no collider.
            return collider == null ? Owner.Position : collider.bounds.center;
        }

        protected void TryShoot()
        {
            if (Time.time < nextPermitSpawnTime)
            {
                return;
            }

            if (controllerConfig.ShootToTarget)
            {
                var fireControl = Owner.GetActiveAspect<IFireControlAspect>();
                // A null target list still spawns one untargeted trace, whereas an empty list
                // spawns none but still starts the cooldown.
                if (fireControl?.Targets == null)
                {
                    SpawnTrace(null);
                }
                else
                {
                    foreach (INetworkGameObject target in fireControl.Targets)
                    {
                        // Null or destroyed targets are skipped; every other target gets its own
                        // trace in the same call.
                        if (target == null || target.IsDestroyed)
                        {
                            continue;
                        }

                        SpawnTrace(target);
                    }
                }
            }
            else
            {
                SpawnTrace(null);
            }

            // Example: with MinSpawnDelay 0.1, a spawn at Time.time 5.0 blocks further spawns
            // until 5.1. The cooldown starts only after an attempt that passed the gate.
            nextPermitSpawnTime = Time.time + controllerConfig.MinSpawnDelay;
        }

        protected Vector3 GetSpread(Vector3 direaction)
        {
            // SpreadAngel is passed unchanged to MathHelper.SpreadHoriontal.
            return MathHelper.SpreadHoriontal(direaction, controllerConfig.SpreadAngel);
        }
    }
}
