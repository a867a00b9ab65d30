/*
 * Plays a gun's sounds through the shared sound factory: one-shots for fire start, fire stop and
 * each attack, a looping fire sound, a reload sound and an ambient loop. The fire loop and the
 * reload sound share one disposable handle, so starting either stops the other. Sound follows the
 * owner's fog-of-war visibility. The constructor subscribes through AfterChangeOwner, and once
 * hidden, the fire loop and the ambient loop stop and phase sounds are muted. Both subscriptions
 * are dropped when the owner is destroyed. The ambient loop plays only while the part is active
 * and visible.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;
using Core.Visual.Guns;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    public class GunSoundEffects : GunVisualPartBase
    {
        public const string LAYER_EFFECTS_GUNS = "Effects.Guns";
        public const string LAYER_EFFECTS_GUNS_AMBIENT = "Effects.GunsAmbient";

        private GunSoundEffectsConfig Config { get; set; }

        IDisposable lastProccessAudio;
        IDisposable ambientAudio;

        IFogOfWarActorAspect fogOfWarActor;

        /// <summary>
        /// Starts true so an owner without a fog aspect stays audible; AfterChangeOwner keeps the
        /// current value when no aspect is found.
        /// </summary>
        private bool isVisible = true;

        public GunSoundEffects(GunSoundEffectsConfig config, GunVisualObject gun) : base(gun, config)
        {
            Config = config;
            AfterChangeOwner();
        }

        protected override void OnFirePhaseChanged(FirePhase newPhase)
        {
            // No phase sound starts while hidden, so fire that began while hidden stays silent
            // after becoming visible until the next StartFire.
            if (!isVisible)
            {
                return;
            }

            try
            {
                switch (newPhase)
                {
                    case FirePhase.StartFire:
                        {
                            SharedSingletons.Game.Factories.SoundFactory.PlayOneShot(Config.OnFireStart, Owner.gameObject, LAYER_EFFECTS_GUNS);
                            // Disposed before being replaced, so a repeated StartFire or an
                            // unfinished reload sound is not left playing without a handle.
                            lastProccessAudio?.Dispose();
                            lastProccessAudio = SharedSingletons.Game.Factories.SoundFactory.PlayLoop(Config.OnFireProccess, Owner.gameObject, LAYER_EFFECTS_GUNS);
                            break;
                        }
                    case FirePhase.StopFire:
                        {
                            lastProccessAudio?.Dispose();
                            SharedSingletons.Game.Factories.SoundFactory.PlayOneShot(Config.OnFireStop, Owner.gameObject, LAYER_EFFECTS_GUNS);
                            break;
                        }
                    case FirePhase.StartAttack:
                        {
                            SharedSingletons.Game.Factories.SoundFactory.PlayOneShot(Config.OnShot, Owner.gameObject, LAYER_EFFECTS_GUNS);
                            break;
                        }
                    case FirePhase.StartReloading:
                        {
                            lastProccessAudio?.Dispose();
                            lastProccessAudio = SharedSingletons.Game.Factories.SoundFactory.PlayOnce(Config.OnReloading, Owner.gameObject, LAYER_EFFECTS_GUNS);
                            break;
                        }
                }

            }
            catch (Exception)
            {
                // Any failure while playing is logged and the process sound is stopped, so a loop
                // is not left running.
                Debug.LogError("Error while play gun sound!!!");
                lastProccessAudio?.Dispose();
            }
        }

        protected override void BeforeOwnerDestroy()
        {
            // Unsubscribes through the same handler the owner's destroy event uses.
            if (Owner != null)
                OnOwnerDestroy(Owner);
        }

        protected override void AfterChangeOwner()
        {
            fogOfWarActor = Owner.GetActiveAspect<IFogOfWarActorAspect>();
            if (fogOfWarActor != null)
            {
                fogOfWarActor.OnVisibleChanged += OnChangeVisible;
                isVisible = fogOfWarActor.IsVisible;
            }

            Owner.OnDestroyGameObject += OnOwnerDestroy;

            // Applies the current visibility at once, which also starts or stops the ambient loop.
            OnChangeVisible(isVisible);

        }

        private void OnOwnerDestroy(IGameObject owner)
        {
            if (fogOfWarActor != null)
                fogOfWarActor.OnVisibleChanged -= OnChangeVisible;

            owner.OnDestroyGameObject -= OnOwnerDestroy;
        }

        public void OnChangeVisible(bool value)
        {
            if (!value)
            {
                // Only hiding stops the fire loop; becoming visible does not restart it.
                lastProccessAudio?.Dispose();
            }

            isVisible = value;
            SetAmbientSound();
        }

        protected override void OnRelease()
        {
            lastProccessAudio?.Dispose();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            SetAmbientSound();
        }

        protected override void OnDisableGun()
        {
            lastProccessAudio?.Dispose();
            SetAmbientSound();
        }

        protected override void OnUpdate()
        {

        }

        protected void SetAmbientSound()
        {
            if (IsActive && isVisible)
            {
                // The old loop is disposed first, so repeated calls from activation, visibility
                // changes or disabling never stack two ambient loops.
                ambientAudio?.Dispose();
                ambientAudio = SharedSingletons.Game.Factories.SoundFactory.PlayLoop(Config.OnAmbient, Owner.gameObject, LAYER_EFFECTS_GUNS_AMBIENT);
            }
            else
            {
                ambientAudio?.Dispose();
            }
        }

    }
}
