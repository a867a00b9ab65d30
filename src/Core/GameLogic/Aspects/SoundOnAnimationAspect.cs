/*
 * Plays footstep sounds and named sounds raised by animation events on the object's current
 * visual. StartAspect builds a lookup of named events from the config and sets the layer.
 * AllAspectsStarted binds to the AnimationEvents component found in children, and re-binds
 * whenever the visual aspect reports a changed visual, so sounds follow a swapped model. The bound
 * handler field is the shared state, and Subscribe always unbinds the old handler before searching
 * for a new one.
 */
using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core.Visual;
using Core.Visual.Animations;
using Core.Visual.Sounds;
using UnityEngine;
using UnityHelpers;

namespace Core.GameLogic.Aspects
{
    public class SoundOnAnimationAspect : BaseAspect, ISoundOnAnimationAspect
    {
        public string Layer { get; private set; } = LAYER_EFFECTS_ANIM;

        public const string LAYER_EFFECTS_ANIM = "Effects.Anim";

        private Dictionary<string, SoundOnAnimationAspectConfig.EventAudioClipInfo> cachedEvents;

        private float lastFootstepTime;

        public SoundOnAnimationAspectConfig Config => GetConfig<SoundOnAnimationAspectConfig>();

        public override void StartAspect()
        {
            // Entries with an empty key or no clips are left out, so those events fall through to
            // the log branch. If a key repeats, the last entry wins.
            cachedEvents = new Dictionary<string, SoundOnAnimationAspectConfig.EventAudioClipInfo>();
            foreach (var item in Config.OnOtherEvents)
            {
                if (!string.IsNullOrEmpty(item.EventKey) && item.OnEvent.HasClips)
                {
                    cachedEvents[item.EventKey] = item;
                }
            }

            // Example: sub-layer "X" gives "Effects.Anim.X", and an empty one keeps
            // "Effects.Anim".
            Layer = (string.IsNullOrEmpty(Config.SubLayerName)) ? LAYER_EFFECTS_ANIM : LAYER_EFFECTS_ANIM + "." + Config.SubLayerName;
        }

        public override void AllAspectsStarted()
        {
            Subscribe();
            var visualAspect = Owner.GetActiveAspect<IVisualAspect>();
            if (visualAspect != null)
            {
                visualAspect.OnChangeVisual += Subscribe;
            }
        }

        public override void Release()
        {
            Unsubscribe();
            cachedEvents.Clear();
            var visualAspect = Owner.GetActiveAspect<IVisualAspect>();
            if (visualAspect != null)
            {
                visualAspect.OnChangeVisual -= Subscribe;
            }
        }
        /// <summary>
        /// The component currently bound, or null when the current visual has none.
        /// </summary>
        private AnimationEvents eventsHandler;

        private void Subscribe()
        {
            Unsubscribe();
            // Passing true includes inactive children, so a handler on a hidden model is still
            // bound.
            eventsHandler = GetComponentInChildren<AnimationEvents>(true);

            if (eventsHandler == null)
            {
                return;
            }

            eventsHandler.OnFootStep += ReceiveFootStep;
            eventsHandler.OnSoundEvent += ReceivePlaySoundEvent;
        }

        private void Unsubscribe()
        {
            if (eventsHandler == null)
            {
                return;
            }

            eventsHandler.OnFootStep -= ReceiveFootStep;
            eventsHandler.OnSoundEvent -= ReceivePlaySoundEvent;
            eventsHandler = null;
        }

        private void ReceiveFootStep()
        {
            // Footsteps within the configured timeout of the last played step are dropped.
            // Example: with a timeout of 0.3 and the last step at 10.0, a step at 10.2 is skipped,
            // while one at 10.4 plays and becomes the new reference.
            if (Time.time - lastFootstepTime > Config.MinFootstepTimeout)
            {
                SharedSingletons.Game.Factories.SoundFactory.PlayOneShot(Config.OnFootsteps, gameObject, Layer);
                lastFootstepTime = Time.time;
            }
        }

        private void ReceivePlaySoundEvent(string eventName)
        {
            // Unknown event names produce only a debug log.
            if (cachedEvents.ContainsKey(eventName))
            {
                SharedSingletons.Game.Factories.SoundFactory.PlayOneShot(cachedEvents[eventName].OnEvent, gameObject, Layer);
            }
            else
            {
                Debug.Log($"Мы пропустили событие {eventName} у анимации {gameObject.name}, это ведь ничего... страшного?");
            }
        }
    }
}
