/*
 * Plays sounds tied to an object's lifetime: an enter sound and a loop from start, a death sound,
 * a sale sound, and start, loop and end sounds for each affector added or removed. StartAspect
 * caches the death, sellable and affector-receiving aspects and subscribes to whichever exist. It
 * then resolves the sound layer and only then starts the lifetime loop. Loop handles are held in
 * fields, one for the lifetime and one per affector config. Release unsubscribes from the cached
 * aspects and disposes every held loop.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.Visual;
using Core.Visual.Sounds;
using UnityEngine;
using static UnityHelpers.DisposableHelpers;

namespace Core.GameLogic.Aspects
{
    public class SoundEffectAspect : BaseAspect, ISoundEffectAspect
    {
        /// <summary>
        /// Resolved once in StartAspect and used for every sound this aspect plays.
        /// </summary>
        public string Layer { get; private set; } = LAYER_EFFECTS;

        public const string LAYER_EFFECTS = "Effects";

        private SoundEffectAspectConfig Config => GetConfig<SoundEffectAspectConfig>();

        /// <summary>
        /// Keyed by affector config, not by affector instance. Each value is built with Append from
        /// all loops started for that config.
        /// </summary>
        private Dictionary<AffectorConfig, IDisposable> affectorProccessSounds = new Dictionary<AffectorConfig, IDisposable>();
        private IDisposable liveProccessSound;
        private IDeathAspect deathAspect;
        private ISellableAspect sallableAspect;
        private IReceiveAffectorAspect receiveAffectorAspect;

        public override void StartAspect()
        {
            deathAspect = Owner.GetActiveAspect<IDeathAspect>();
            sallableAspect = Owner.GetActiveAspect<ISellableAspect>();
            receiveAffectorAspect = Owner.GetActiveAspect<IReceiveAffectorAspect>();

            if (deathAspect != null)
            {
                deathAspect.OnDeath += OnDeath;
            }
            if (sallableAspect != null)
            {
                sallableAspect.OnSold += OnSold;
            }
            if (receiveAffectorAspect != null)
            {
                receiveAffectorAspect.OnAddAffector += OnAddAffector;
                receiveAffectorAspect.OnRemoveAffector += OnRemoveAffector;
            }

            // Example: SubLayerName "X" gives "Effects.X", and an empty one keeps "Effects". A
            // non-empty LayerName then replaces either result outright.
            Layer = (string.IsNullOrEmpty(Config.SubLayerName)) ? LAYER_EFFECTS : LAYER_EFFECTS + "." + Config.SubLayerName;

            if (!string.IsNullOrEmpty(Config.LayerName))
            {
                Layer = Config.LayerName;
            }

            // Runs last, so the enter sound and the loop use the resolved layer.
            OnStart();
        }

        private void OnAddAffector(IAffector affector)
        {
            var affectorConfig = affector.Config;
            if (!CheckAffector(affectorConfig))
            {
                return;
            }
            // A repeated add for the same config logs an error and stops the earlier loops before
            // new sounds start.
            if (affectorProccessSounds.ContainsKey(affectorConfig))
            {
                Debug.LogError("OnAddAffector принял дублированный аффектор... Я всё обработал, но это нормально?");

                affectorProccessSounds[affectorConfig].Dispose();
            }
            IDisposable newLiveSounds = null;
            // Every non-null sound config plays its start sound once. Only configs with loop clips
            // add a loop to the combined handle.
            foreach (var cfg in affectorConfig.SoundConfigs)
            {
                if (cfg != null)
                {
                    SharedSingletons.Game.Factories.SoundFactory.PlayOnce(cfg.OnStart, gameObject, Layer);
                    if (cfg.OnProccess.HasClips)
                    {
                        newLiveSounds = newLiveSounds.Append(SharedSingletons.Game.Factories.SoundFactory.PlayLoop(cfg.OnProccess, gameObject, Layer));
                    }
                }
            }
            // An entry is stored only when at least one loop started, so removal finds nothing to
            // stop for configs without loops.
            if (newLiveSounds != null)
            {
                affectorProccessSounds[affectorConfig] = newLiveSounds;
            }
        }

        private void OnRemoveAffector(IAffector affector)
        {
            var affectorConfig = affector.Config;
            if (!CheckAffector(affectorConfig))
            {
                return;
            }
            if (affectorProccessSounds.ContainsKey(affectorConfig))
            {
                affectorProccessSounds[affectorConfig].Dispose();
                affectorProccessSounds.Remove(affectorConfig);
            }
            foreach (var cfg in affectorConfig.SoundConfigs)
            {
                if (cfg != null)
                {
                    // End sounds play at the current position rather than on the object.
                    SharedSingletons.Game.Factories.SoundFactory.PlayOnce(cfg.OnEnd, transform.position, Layer);
                }
            }
        }

        private bool CheckAffector(AffectorConfig affectorConfig)
        {
            // Uses the config's implicit bool conversion as the null test, then requires a sound
            // list.
            return affectorConfig && affectorConfig.SoundConfigs != null;
        }

        public override void Release()
        {
            if (deathAspect != null)
            {
                deathAspect.OnDeath -= OnDeath;
            }
            if (sallableAspect != null)
            {
                sallableAspect.OnSold -= OnSold;
            }
            if (receiveAffectorAspect != null)
            {
                receiveAffectorAspect.OnAddAffector -= OnAddAffector;
                receiveAffectorAspect.OnRemoveAffector -= OnRemoveAffector;
            }
            // Runs after the handlers are removed, so no new affector loop can be added once
            // cleanup begins.
            StopAndClear();
        }

        public void PlayCustomAudioClip(string id)
        {
            foreach (var item in Config.CustomAudioEffects)
            {
                // Every entry with a matching id plays, so duplicate ids play several clips. An
                // unknown id plays nothing.
                if (item.Id.Equals(id))
                {
                    SharedSingletons.Game.Factories.SoundFactory.PlayOnce(item.Clip, transform.position, Layer);
                }
            }
        }

        protected void OnStart()
        {
            SharedSingletons.Game.Factories.SoundFactory.PlayOnce(Config.AudioOnEnter, gameObject, Layer);
            liveProccessSound = SharedSingletons.Game.Factories.SoundFactory.PlayLoop(Config.AudioOnProccess, gameObject, Layer);
        }

        protected void OnDeath(IGameObject whoDead, IGameObject killer, CorpseType corpseType)
        {
            // Death stops the lifetime loop but leaves affector loops running until they are
            // removed or Release runs.
            liveProccessSound?.Dispose();
            SharedSingletons.Game.Factories.SoundFactory.PlayOnce(Config.AudioOnDeath, transform.position, Layer);
        }

        private void OnSold()
        {
            SharedSingletons.Game.Factories.SoundFactory.PlayOnce(Config.AudioOnSold, transform.position, Layer);
        }

        private void StopAndClear()
        {
            liveProccessSound?.Dispose();
            foreach (var item in affectorProccessSounds.Values)
            {
                item.Dispose();
            }
            affectorProccessSounds.Clear();
        }
    }
}
