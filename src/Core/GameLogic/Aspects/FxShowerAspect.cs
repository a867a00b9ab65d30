/*
 * Keeps the owner's particle effects in a map from particle config to the live particle object, so
 * each config has at most one effect. Effects come from permanent particles in the aspect config,
 * shown after all aspects start; from particle configs of affectors added to or removed from the
 * owner; and from direct ShowFx and DisposeFx calls. Each config goes through the owner's override
 * lookup before it is used as a key. Particles that end on their own report through
 * OnParticleDestroy and leave the map, while explicit destruction unsubscribes first. When the
 * visual rig changes its FX transforms, live particles are re-parented and finished ones purged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.Visual;
using Core.Visual.Particles;

namespace Core.GameLogic.Aspects
{
    public class FxShowerAspect : BaseAspect, IFxShowerAspect
    {
        /// <summary>
        /// Keyed by the config after override lookup; a particle's GetConfig() must return that
        /// same key for OnParticleDestroy to find its entry.
        /// </summary>
        private readonly Dictionary<ParticleConfig, IParticleObject> playingParticles =
            new Dictionary<ParticleConfig, IParticleObject>();

        //--------------------------------------------------------
        private FxShowerAspectConfig Config => GetConfig<FxShowerAspectConfig>();

        //--------------------------------------------------------
        public override void StartAspect()
        {
            var visualAspect = Owner.GetActiveAspect<IVisualAspect>();
            if (visualAspect != null)
                visualAspect.OnChangeFxTransforms += UpdateParticleTransforms;

            var receiveAffectorAspect = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (receiveAffectorAspect != null)
            {
                receiveAffectorAspect.OnAddAffector += OnAddAffector;
                receiveAffectorAspect.OnRemoveAffector += OnRemoveAffector;
            }
        }

        //--------------------------------------------------------
        public override void AllAspectsStarted()
        {
            // Permanent particles are shown with restart true, so one that is already playing is
            // stopped and replayed.
            CreatePermanentParticles();
        }

        //--------------------------------------------------------
        public override void Release()
        {
            DestroyAllParticles();

            var receiveAffectorAspect = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (receiveAffectorAspect != null)
            {
                receiveAffectorAspect.OnAddAffector -= OnAddAffector;
                receiveAffectorAspect.OnRemoveAffector -= OnRemoveAffector;
            }
        }

        //--------------------------------------------------------
        protected void OnAddAffector(IAffector affector)
        {
            // With restart false an already-playing config is left alone, so two affectors sharing
            // a particle show a single effect.
            foreach (ParticleConfig particleConfig in affector.Config.ParticleConfigs)
                ShowFx(particleConfig, false);
        }

        //--------------------------------------------------------
        protected void OnRemoveAffector(IAffector affector)
        {
            foreach (ParticleConfig particleConfig in affector.Config.ParticleConfigs)
            {
                // Despite the name, the flag turns true when another active affector still lists
                // this config, and then the particle is kept.
                bool needDestroyParticle = false;

                foreach (var otherAffectorConfig in Owner.GetActiveAspect<IReceiveAffectorAspect>().AffectorsEnumerable)
                {
                    if (otherAffectorConfig.ParticleConfigs.Contains(particleConfig))
                    {
                        needDestroyParticle = true;
                        break;
                    }
                }

                if (!needDestroyParticle)
                    DisposeFx(particleConfig);
            }
        }

        //--------------------------------------------------------
        public void ShowFx(ParticleConfig particleConfig, bool restart)
        {
            // Overrides replace the config before the map lookup, so ShowFx and DisposeFx of the
            // same base config hit the same entry.
            var configOverride = Owner.GetOverrideForObject<ParticleConfig>(particleConfig);
            if (configOverride != null)
                particleConfig = configOverride;

            // Cases: absent, create; present and playing with restart false, nothing; present and
            // playing with restart true, Stop and Play on the same object; present but finished,
            // destroy it and create a fresh one.
            if (playingParticles.ContainsKey(particleConfig))
            {
                if (restart || !playingParticles[particleConfig].IsPlaying)
                {
                    if (playingParticles[particleConfig].IsPlaying)
                    {
                        playingParticles[particleConfig].Stop();
                        playingParticles[particleConfig].Play();
                        return;
                    }

                    DestroyParticle(particleConfig);
                }
                else return;
            }

            CreateParticle(particleConfig);
        }

        //--------------------------------------------------------
        public void DisposeFx(ParticleConfig particleConfig)
        {
            var configOverride = Owner.GetOverrideForObject<ParticleConfig>(particleConfig);
            if (configOverride != null)
                particleConfig = configOverride;
            
            // Disposing a config that is not in the map does nothing.
            if (!playingParticles.ContainsKey(particleConfig))
                return;

            DestroyParticle(particleConfig);
        }

        //--------------------------------------------------------
        public List<IParticleObject> DetachCorpseParticles(IVisualTransform corpseTransform)
        {
            // Returns null rather than an empty list, both here and when no particle qualifies.
            if (playingParticles.Count <= 0 || corpseTransform == null)
                return null;

            // Works on a copy of the values because OnParticleDestroy removes map entries during
            // the loop.
            var corpseParticles = new List<IParticleObject>(playingParticles.Values);

            for (int i = 0; i < corpseParticles.Count; i++)
            {
                var corpseParticle = corpseParticles[i];
                
                var corpseParticleConfig = corpseParticle.GetConfig();
                // Comparing with true also covers a null config, which counts as not detachable.
                if (corpseParticleConfig?.GetParticleOptions().DetachToCorpse == true)
                {
                    // Leaving the map through OnParticleDestroy unsubscribes the particle without
                    // destroying it, so it lives on under the corpse transform.
                    OnParticleDestroy(corpseParticle);
                    VisualTransformHelper.AddChild(corpseTransform, corpseParticle, corpseParticleConfig);
                }
                else
                {
                    // Non-detachable particles leave only the result list and stay in the map on
                    // the owner; i-- keeps the index on the element that shifted into this slot.
                    corpseParticles.RemoveAt(i);
                    i--;
                }
            }

            if (corpseParticles.Count > 0)
                return corpseParticles;
            return null;
        }

        //--------------------------------------------------------
        private void CreateParticle(ParticleConfig particleConfig)
        {
            var visualRootTransform = Owner.VisualRootTransform;
            // Without a visual root nothing is added to the map, so a later ShowFx for this config
            // tries again.
            if (visualRootTransform == null)
            {
                Debug.LogErrorVisuals("Нету визуал трансформа-а-а!");
                return;
            }

            var particleObject = particleConfig.SimpleCreateParticleObject(visualRootTransform, Owner);

            if (particleObject == null)
            {
                Debug.LogErrorVisuals($"Particle are null! He's config is {particleConfig}");
                return;
            }

            particleObject.OnParticleDestroy += OnParticleDestroy;
            // Add throws on a duplicate key; ShowFx reaches here only after the key was found
            // absent or its old entry destroyed.
            playingParticles.Add(particleConfig, particleObject);
        }

        //--------------------------------------------------------
        private void DestroyParticle(ParticleConfig particleConfig)
        {
            if (playingParticles.ContainsKey(particleConfig))
            {
                playingParticles[particleConfig].OnParticleDestroy -= OnParticleDestroy;
                playingParticles[particleConfig].Destroy();

                playingParticles.Remove(particleConfig);
            }
        }

        //--------------------------------------------------------
        private void OnParticleDestroy(IParticleObject particleObject)
        {
            // Looks up by the particle's own config; if that differs from the key it was stored
            // under, an error is logged and the entry stays.
            var particleConfig = particleObject.GetConfig();
            
            if (!playingParticles.ContainsKey(particleConfig))
            {
                Debug.LogError("It's bug. Check this! Particle wrong selfdestroyed?");
                return;
            }

            particleObject.OnParticleDestroy -= OnParticleDestroy;
            playingParticles.Remove(particleConfig);
        }

        //--------------------------------------------------------
        private void DestroyAllParticles()
        {
            // Unsubscribing before Destroy keeps OnParticleDestroy from removing entries while the
            // map is being enumerated.
            foreach (var playingParticle in playingParticles.Values)
            {
                playingParticle.OnParticleDestroy -= OnParticleDestroy;
                playingParticle.Destroy();
            }

            playingParticles.Clear();
        }

        //--------------------------------------------------------
        private void DestroyNotPlayableParticles()
        {
            // Keys are gathered first because the dictionary cannot be changed while it is being
            // enumerated.
            var keysForRemove = new List<ParticleConfig>();
            foreach (var particle in playingParticles)
            {
                if (!particle.Value.IsPlaying)
                    keysForRemove.Add(particle.Key);
            }

            foreach (var key in keysForRemove)
            {
                DestroyParticle(key);
            }
        }

        //--------------------------------------------------------
        private void CreatePermanentParticles()
        {
            if (Config.PermanentParticles == null)
                return;

            foreach (var particleConfig in Config.PermanentParticles)
                ShowFx(particleConfig, true);
        }
        
        //--------------------------------------------------------
        private void UpdateParticleTransforms()
        {
            bool haveAnyDestroyed = false;

            // Finished particles are only flagged here and removed after the loop, for the same
            // enumeration reason.
            foreach (var particleKey in playingParticles)
            {
                var particleObject = particleKey.Value;

                if (!particleObject.IsPlaying)
                    haveAnyDestroyed = true;
                else if (particleObject.Parent != null)
                    VisualTransformHelper.AddChild(Owner.VisualRootTransform, particleObject, particleKey.Key);
            }

            if (haveAnyDestroyed)
                DestroyNotPlayableParticles();
        }
    }
}
