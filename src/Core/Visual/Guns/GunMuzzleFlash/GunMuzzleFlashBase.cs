/*
 * Plays a gun's muzzle flash particles in response to fire phases and, optionally, to named
 * animation events. The constructor creates the particle from the config and attaches it to the
 * gun's spawn point node. OnActivate subscribes to the owner's AnimationEvents component,
 * OnDisableGun stops and clears the particles and unsubscribes, and OnRelease destroys them.
 * Subclasses share the Particles set, so anything they add there is played, stopped and destroyed
 * by the same methods.
 */
using System.Collections.Generic;
using Core.GameLogic.Behaviours;
using Core.Visual.Animations;
using Core.Visual.Particles;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    public class GunMuzzleFlashBase : GunVisualPartBase
    {
        [UsedImplicitly]
        public GunMuzzleFlashBase(GunVisualObject gun, Core.GameLogic.Guns.GunMuzzleFlashBaseConfig config) : base(gun, config)
        {
            baseConfig = config;
            // CreatParticle is virtual and runs inside this constructor, after baseConfig is set
            // but before any subclass constructor body, so overrides can rely only on baseConfig
            // and not on their own fields.
            CreatParticle();
        }

        protected override void OnActivate()
        {
            SubscribeAnimEvents();
        }

        protected override void AfterChangeOwner()
        {

        }

        protected override void OnUpdate()
        {

        }

        protected override void OnRelease()
        {
            DestroyParticles();
            UnSubscribeAnimEvents();
        }

        protected override void OnDisableGun()
        {
            foreach (var particle in Particles)
            {
                particle?.Stop();
                particle?.Clear();
            }
            UnSubscribeAnimEvents();
        }

        private void SubscribeAnimEvents()
        {
            // Unsubscribing first keeps a repeated activation from attaching the handler twice or
            // leaving it on an old component.
            UnSubscribeAnimEvents();
            // With no event names configured, no component is looked up and only fire phases drive
            // the particles.
            if (!baseConfig.AnimationEventNames.HasEvents)
            {
                return;
            }
            observedAnimEvents = Owner.gameObject.GetComponentInChildren<AnimationEvents>();
            if (observedAnimEvents != null)
            {
                observedAnimEvents.OnEvent += OnAnimationEvent;
            }
        }

        private void UnSubscribeAnimEvents()
        {
            if (observedAnimEvents == null)
            {
                return;
            }
            observedAnimEvents.OnEvent -= OnAnimationEvent;
            observedAnimEvents = null;
        }

        protected void OnAnimationEvent(string e)
        {
            // An event that matches neither configured name is ignored.
            if (e.Equals(baseConfig.AnimationEventNames.PlayEvent))
            {
                PlayParticles();

            }
            else if (e.Equals(baseConfig.AnimationEventNames.StopEvent))
            {
                StopParticles();
            }
        }

        protected override void OnFirePhaseChanged(Core.GameLogic.Aspects.FireAspects.FirePhase newPhase)
        {
            // OnShootingStart plays on StartFire and stops on StopFire; EachShot plays again on
            // every StartAttack and has no stop here. All other phases are ignored.
            switch (newPhase)
            {
                case Core.GameLogic.Aspects.FireAspects.FirePhase.StartFire:
                    if (baseConfig.PlayingType == Guns.GunMuzzleFlashPlayingType.OnShootingStart)
                    {
                        PlayParticles();
                    }
                    break;
                case Core.GameLogic.Aspects.FireAspects.FirePhase.StopFire:
                    if (baseConfig.PlayingType == Guns.GunMuzzleFlashPlayingType.OnShootingStart)
                    {
                        StopParticles();
                    }
                    break;
                case Core.GameLogic.Aspects.FireAspects.FirePhase.StartAttack:
                    if (baseConfig.PlayingType == Guns.GunMuzzleFlashPlayingType.EachShot)
                    {
                        PlayParticles();
                    }
                    break;
            }
        }

        protected virtual void PlayParticles()
        {
            foreach (var particle in Particles)
            {
                particle?.Play();
            }
        }

        protected virtual void StopParticles()
        {
            foreach (var particle in Particles)
            {
                particle?.Stop();
            }
        }

        protected virtual void CreatParticle()
        {
            if (baseConfig.ParticleConfig == null)
            {
                Debug.LogErrorVisuals("ParticleConfig in muzle flash is empty! gun config: " + Gun.Gun.GunConfig);
                return;
            }

            var particle = baseConfig.ParticleConfig.SimpleCreateParticleObject(
                Owner.Position,
                ((IHasTransform)Owner).transform.rotation,
                Owner);
            if (particle == null)
                return;

            AddParticleToHierarchy(particle);

            Particles.Add(particle);
        }

        protected virtual void AddParticleToHierarchy(IParticleObject particle)
        {
            // AddChild reports whether the gun attached the particle under the named node; if it
            // did not, the particle goes under the owner's visual root with the same node name.
            if (!Gun.AddChild((IVisualTransform)particle, MUZZLE_FLASH_SPAWN_POINT))
            {
                Owner.VisualRootTransform.AddChild((IVisualTransform)particle, MUZZLE_FLASH_SPAWN_POINT);
            }
        }

        protected virtual void DestroyParticles()
        {
            foreach (var particle in Particles)
            {
                if (particle != null)
                {
                    particle.Parent = null;
                    particle.Destroy();
                }
            }

            // The set is emptied, so later play or stop calls touch nothing until new particles
            // are added.
            Particles.Clear();
        }

        public const string MUZZLE_FLASH_SPAWN_POINT = "MuzzleFlashSpawnPoint";

        protected Core.GameLogic.Guns.GunMuzzleFlashBaseConfig baseConfig;

        /// <summary>
        /// Because this is a set, adding the same particle twice keeps one entry, and that particle
        /// is played once per call.
        /// </summary>
        protected HashSet<IParticleObject> Particles = new HashSet<IParticleObject>();

        private AnimationEvents observedAnimEvents;
    }
}
