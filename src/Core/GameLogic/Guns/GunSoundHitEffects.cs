/*
 * Plays surface-hit sounds for a gun's shots. A raycast from the owner's collider centre along the
 * facing direction finds the hit object, and the first configured sound group matching that
 * object's groups is kept with the hit distance. IsTypeCheckOnShot makes the raycast run at each
 * shot instead of on the CheckPeriod timer. IsTypeShotAtEvent plays the sound at the Shoot phase
 * instead of on the ShotPeriod timer. Fire phases toggle isShooting, which gates the timer work,
 * and each sound is delayed in proportion to the hit distance.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;
using Core.Groups;
using Core.Visual.Guns;
using Core.Visual.Guns.GunTraces;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// Часть визуала оружия, отвечающая за звуки падения пуль/лазера на поверхность
    /// </summary>
    public class GunSoundHitEffects : GunVisualPartBase
    {
        /// <summary>
        /// Sound layer name passed to every hit sound played here.
        /// </summary>
        public const string LAYER_EFFECTS_HITS = "Effects.Hits";

        private GunSoundHitEffectsConfig Config { get; set; }

        /// <summary>
        /// Sound group from the latest check; null means no sound until a later check finds a
        /// match.
        /// </summary>
        private GunSoundHitEffectsConfig.ColliderSoundGroup lastTraceGroup;
        /// <summary>
        /// Distance of the latest raycast hit; a miss or a hidden check leaves it unchanged.
        /// </summary>
        private float lastHitDistance;
        private readonly Transform spawnTransform;

        private readonly UpdateTimeout shotTimeout;
        private readonly UpdateTimeout checkTimeout;

        private bool isShooting;
        private bool isHidingByFogOfWar;

        protected override void AfterChangeOwner() { }

        public GunSoundHitEffects(GunSoundHitEffectsConfig config, GunVisualObject gun)
            : base(gun, config)
        {
            Config = config;

            shotTimeout = new UpdateTimeout(Config.ShotPeriod);
            checkTimeout = new UpdateTimeout(Config.CheckPeriod);

            // Warns only in periodic-check mode, when checks would run more often than shots.
            if (!Config.IsTypeCheckOnShot && Config.CheckPeriod < Config.ShotPeriod)
            {
                Debug.LogWarning("GunSoundHitEffectsConfig: Это как так, это зачем так?\n" +
                                 "Ты точно хотел настроить проверку чаще чем её использование?");
            }

            spawnTransform = GetTracesSpawnTransform();
        }

        protected override void OnFirePhaseChanged(FirePhase newPhase)
        {
            switch (newPhase)
            {
                case FirePhase.StartFire:
                    checkTimeout.End();
                    shotTimeout.Reset();
                    isShooting = true;
                    break;

                case FirePhase.StartReloading:
                case FirePhase.StopFire:
                    isShooting = false;
                    break;

                case FirePhase.Shoot:
                    // In event mode the Shoot phase triggers the sound; in timer mode OnUpdate
                    // does.
                    if (Config.IsTypeShotAtEvent)
                        ShotEvent();
                    break;

                case FirePhase.StartAttack:
                case FirePhase.BreakReloading:
                case FirePhase.FinishReloading:
                    break;
                default:
                    Debug.LogError("Not implemented FirePhase: " + newPhase);
                    break;
            }
        }

        protected override void OnRelease()
        {
            isShooting = false;
        }

        protected override void OnDisableGun()
        {
            isShooting = false;
        }

        protected override void OnUpdate()
        {
            if (!isShooting)
                return;

            // Each branch runs only in its timer mode, so with both event modes selected this does
            // nothing even while shooting.
            if (!Config.IsTypeCheckOnShot && checkTimeout.CheckAndReset())
            {
                CheckEvent();
            }

            if (!Config.IsTypeShotAtEvent && shotTimeout.CheckAndReset())
            {
                ShotEvent();
            }
        }

        protected void ShotEvent()
        {
            // In check-on-shot mode the raycast runs just before the sound is scheduled, so the
            // sound uses fresh results.
            if (Config.IsTypeCheckOnShot)
            {
                CheckEvent();
            };

            if (!isHidingByFogOfWar && lastTraceGroup != null)
            {
                // The delay is hit distance times DistanceDelay, e.g. 20 × 0.05 gives an offset of
                // 1.
                SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(StartHit, lastHitDistance * Config.DistanceDelay);
            }
        }

        protected void StartHit()
        {
            // Conditions are checked again because a check during the delay may have changed them;
            // the bounds value is null when the gun, its owner or the collider is missing.
            if (!isHidingByFogOfWar && lastTraceGroup != null && Gun?.Owner?.Collider?.bounds.center != null)
            {
                // The point is recomputed from the current position and facing at play time.
                SharedSingletons.Game.Factories.SoundFactory.PlayOnce(lastTraceGroup.Audio, GetShotHitPoint(), LAYER_EFFECTS_HITS);
            }
        }

        protected virtual void CheckEvent()
        {
            // Cleared first, so a hidden target, a miss or a hit with no matching group leaves no
            // sound.
            lastTraceGroup = null;

            isHidingByFogOfWar = IsInFogOfWarImitation();
            if (isHidingByFogOfWar)
                return;

            RaycastHit hit;
            var origin = GetShotPoint();
            var direction = GetShotDirection();
            var distance = GetShotDistance();
            var ray = new Ray(origin, direction);
            
            if (Physics.Raycast(ray, out hit, distance))
            {
                var gameObject = hit.transform.GetComponent<IGameObject>();
                // Recorded for any hit, even one with no IGameObject or no matching group; groups
                // are then tried in config order and the first match wins.
                lastHitDistance = hit.distance;
                
                if ( gameObject != null)
                    foreach (var groupsSound in Config.GroupsSounds)
                    {
                        if (groupsSound != null && groupsSound.TargetingGroup != null && groupsSound.TargetingGroup.ContainsAny(gameObject.GetGroups))
                        {
                            lastTraceGroup = groupsSound;
                            return;
                        }
                    }
            }
        }

        protected bool IsInFogOfWarImitation()
        {
            // Prefers the fog aspect of the current fire target, and falls back to the owner's
            // when there is no target or the target lacks one.
            var targetFogOfWarAspect = Owner.GetActiveAspect<IFireControlAspect>()?.CurrentActiveTarget
                                               ?.GetActiveAspect<IFogOfWarActorAspect>() ?? 
                                       Owner.GetActiveAspect<IFogOfWarActorAspect>();

            // With no fog aspect found, the result is true, so the check stops and no sound plays.
            return !(targetFogOfWarAspect?.IsVisible ?? false);
        }

        protected Vector3 GetShotPoint()
        {
            var owner = Gun.Owner;
            var ownerCollider = owner.Collider;
            return ownerCollider.bounds.center;
        }

        protected Vector3 GetShotDirection()
        {
            // Uses the facing of the owner's face-direction aspect when present, otherwise the
            // forward of the traces spawn transform.
            if (Owner.GetActiveAspect<IFaceDirectionAspect>() is { } faceDirectionAspect)
            {
                return faceDirectionAspect.FaceDirection;
            }
            
            return spawnTransform.forward;
        }

        protected float GetShotDistance()
        {
            // A CheckDistance of zero or less falls back to the gun's damage range.
            return Config.CheckDistance <= 0 ? Gun.Gun.DamageRange : Config.CheckDistance;
        }

        protected Vector3 GetShotTarget()
        {
            var origin = GetShotPoint();
            var direction = GetShotDirection();
            var distance = GetShotDistance();

            return origin + direction.normalized * distance;
        }

        protected Vector3 GetShotHitPoint()
        {
            var origin = GetShotPoint();
            var direction = GetShotDirection();

            // E.g. origin (0,0,0), direction (0,0,2) and lastHitDistance 5 give (0,0,5);
            // normalizing keeps the direction's length out of it.
            return origin + direction.normalized * lastHitDistance;
        }

        protected Transform GetTracesSpawnTransform()
        {
            return GunTracesControllerBase.GetTracesSpawnTransform(Owner, Gun);
        }
    }
}
