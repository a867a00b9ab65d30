/*
 * Shows blood effects on whatever a gun shot strikes. On each Shoot phase, ShotEvent calls
 * CheckEvent, which casts a ray from the owner's collider centre along its facing, up to the gun's
 * damage range. CheckEvent keeps the blood configs whose conditions pass for the struck object,
 * and ShotEvent then asks that object's blood aspect to show each one. The hit map is rebuilt on
 * every shot and emptied on release, and no ray is cast while the fog-of-war check reports the
 * shot hidden.
 */
using System.Collections.Generic;
using Core.Factories;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.BloodVisualAspect;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;
using Core.Visual.Guns;
using Core.Visual.Guns.GunTraces;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    public class GunMuzzleFlashHit : GunVisualPartBase
    {
        private readonly Transform spawnTransform;

        private GunMuzzleFlashHitConfig Config { get; set; }

        private readonly UpdateTimeout shotTimeout;

        /// <summary>
        /// Results of the last CheckEvent, mapping the struck object to the blood configs that
        /// passed for it; cleared at the start of every check.
        /// </summary>
        Dictionary<IGameObject, List<BloodConfig>> objectsHits = new Dictionary<IGameObject, List<BloodConfig>>();

        /// <summary>
        /// Written only when the ray hits, so after a miss GetShotHitPoint still uses the previous
        /// hit's distance.
        /// </summary>
        private float lastHitDistance; // last raycast distance

        private bool isShooting;
        private bool isHidingByFogOfWar;

        public GunMuzzleFlashHit(GunMuzzleFlashHitConfig config, GunVisualObject gun) : base(gun, config)
        {
            Config = config;
            shotTimeout = new UpdateTimeout(Config.ShotPeriod);
            // Relies on Owner and Gun set by the base constructor; GetShotDirection falls back to
            // this transform's forward when the owner has no facing aspect.
            spawnTransform = GetTracesSpawnTransform();
        }

        protected override void OnFirePhaseChanged(FirePhase newPhase)
        {
            switch (newPhase)
            {
                case FirePhase.StartFire:
                    shotTimeout.Reset();
                    isShooting = true;
                    break;
                case FirePhase.StopFire:
                case FirePhase.StartReloading:
                    isShooting = false;
                    break;
                case FirePhase.Shoot:
                    ShotEvent();
                    break;
                case FirePhase.FinishReloading:
                case FirePhase.StartAttack:
                case FirePhase.BreakReloading:
                    break;
                default:
                    Debug.LogError("Not implemented FirePhase: " + newPhase);
                    break;
            }
        }

        protected override void AfterChangeOwner()
        {
        }

        protected override void OnRelease()
        {
            isShooting = false;
            objectsHits.Clear();
        }

        protected override void OnDisableGun()
        {
            isShooting = false;
        }

        protected override void OnUpdate()
        {

        }

        protected void ShotEvent()
        {
            if (CheckEvent())
            {
                foreach (var dicKey in objectsHits)
                {
                    foreach (var config in dicKey.Value)
                    {
                        // The null checks skip objects without an active blood aspect.
                        dicKey.Key?.GetActiveAspect<IBloodVisualAspect>()?.ShowBlood(config, Owner);
                    }
                }
            }
        }

        protected virtual bool CheckEvent()
        {
            objectsHits.Clear();

            isHidingByFogOfWar = IsInFogOfWarImitation();

            if (isHidingByFogOfWar)
            {
                return false;
            }

            var ray = new Ray(GetShotPoint(), GetShotDirection());

            // A hit on an object without an IProxyTarget component still records the distance but
            // gathers no blood.
            if (Physics.Raycast(ray, out var hit, Gun.Gun.DamageRange))
            {
                var target = hit.transform.GetComponent<IProxyTarget<INetworkGameObject>>();

                lastHitDistance = hit.distance;

                if (target != null)
                {
                    foreach (var config in Config.BloodConfig)
                    {
                        // A failing condition skips only that config.
                        if (config.ConditionConfig != null && !config.ConditionConfig.GetCondition(Owner, target.ProxyObject))
                        {
                            continue;
                        }

                        // One ray yields one target, so the first passing config creates its list
                        // and each later one is appended.
                        if (objectsHits.ContainsKey(target.ProxyObject))
                        {
                            objectsHits[target.ProxyObject].Add(config);
                        }
                        else
                        {
                            objectsHits.Add(target.ProxyObject, new List<BloodConfig>() { config });
                        }
                    }
                }

                // Returns true only when at least one config passed, so a hit where every
                // condition fails shows no blood.
                if (objectsHits.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        protected bool IsInFogOfWarImitation()
        {
            // Uses the fog aspect of the fire-control aspect's current target when there is one,
            // otherwise the owner's. With no fog aspect the visibility is false, which is negated
            // to true, so the shot counts as hidden.
            return !((Owner.GetActiveAspect<IFireControlAspect>()?.CurrentActiveTarget?.GetActiveAspect<IFogOfWarActorAspect>() ?? Owner.GetActiveAspect<IFogOfWarActorAspect>())?.IsVisible ?? false);
        }

        protected Vector3 GetShotHitPoint()
        {
            // Example: shot point (0, 1, 0), direction (0, 0, 2) and lastHitDistance 5 give (0, 1,
            // 0) + (0, 0, 1) * 5 = (0, 1, 5).
            return GetShotPoint() + GetShotDirection().normalized * lastHitDistance;
        }

        protected Vector3 GetShotPoint()
        {
            return Gun.Owner.Collider.bounds.center;
        }

        protected Vector3 GetShotDirection()
        {
            return Owner.GetActiveAspect<IFaceDirectionAspect>()?.FaceDirection ?? spawnTransform.forward;
        }

        protected Transform GetTracesSpawnTransform()
        {
            return GunTracesControllerBase.GetTracesSpawnTransform(Owner, Gun);
        }

    }
}
