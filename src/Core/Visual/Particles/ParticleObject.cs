/*
 * Pooled wrapper around a ParticleSystem that sits between the particles factory and its users.
 * Initialize applies a ParticleConfig's options, and Play hands the creator to every
 * IParticleChangeProperty in the children. Destroy, or the auto-destroy coroutine, ends in
 * SendToCache, which raises OnParticleDestroy, drops the parent and returns the object to the
 * factory. ReleaseCache then stops the coroutine, clears subscribers, deactivates the GameObject
 * and cuts the proxy, and InitializeCache reactivates it before reuse. A fog-of-war fader fed with
 * all child renderers in Awake controls visibility.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.FogOfWar.Faders;
using Core.Factories;
using Core.GameLogic.Aspects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Visual.Particles
{
    public interface IParticleChangeProperty
    {
        IGameObject CreatorObject { get; set; }
    }

    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleObject : MonoBehaviour, IProxyTarget<IParticleObject>, IParticleObject
    {
        /// <summary>
        /// Real-time seconds between IsAlive checks while waiting to auto-destroy.
        /// </summary>
        const float ALIVE_CHEKINK_DELAY = 0.5f;
        /// <summary>
        /// Config
        /// </summary>
        ParticleOptions options;
        /// <summary>
        /// Particle System
        /// </summary>
        ParticleSystem particle;
        /// <summary>
        /// Coroutine дествия для автоматического разрушения
        /// </summary>
        Coroutine autoDestroyCoroutine;

        IVisualTransform parent;
        public IGameObject CreatorParticle { get; set; }
        /// <summary>
        /// Created on first access and cached. ReleaseCache clears both the proxy's reference and
        /// this cache, so each reuse hands out a fresh proxy.
        /// </summary>
        public IParticleObject ProxyObject
        {
            get
            {
                return proxyObject ?? (proxyObject = new ProxyParticleObject { ReferenceObject = this });
            }
        }
        public event Action<IParticleObject> OnParticleDestroy;
        ParticleConfig particleConfig;
        ProxyParticleObject proxyObject;

        public IFaderElement Fader { get { return particleFader; } }
        IFogOfWarActorAspect fogOfWarActorAspect;

        protected ParticleFogOfWarFader particleFader = new ParticleFogOfWarFader();

        public IVisualTransform Parent
        {
            get
            {
                return parent;
            }
            set
            {
                VisualTransformHelper.SetParent(this, value, ref parent);
            }
        }
        public HashSet<IVisualTransform> CildTransforms { get; } = new HashSet<IVisualTransform>();
        public CacheObjectReceiveType CacheObjectReceiveType { get { return CacheObjectReceiveType.DisableInCache; } }
        public bool BelongsToUser { get; set; }

        public bool IsPlaying
        {
            get
            {
                return particle?.isPlaying ?? false;
            }
        }

        protected bool IsAlive
        {
            get
            {
                // Passes true so that particles of child systems also count; a missing
                // ParticleSystem counts as not alive.
                return particle?.IsAlive(true) ?? false;
            }
        }

        /// <summary>
        /// Clears leftovers first, so a reused object starts empty before AutoPlay.
        /// </summary>
        public void Initialize(ParticleConfig config)
        {
            particleConfig = config;
            options = config.GetParticleOptions();
            Clear();
            if (options.AutoPlay)
            {
                Play();
            }
            if (options.Destroy == ParticleOptions.DestroyMode.AutoWhenEnd)
            {
                StartAutoDestroy();
            }
            if (options.DetachFromParent)
            {
                // Deferred through the coroutine controller, so the check sees a parent assigned
                // after Initialize returns.
                SharedSingletons.CoroutinesController.WaitForYield(CheckForDetachFromParent);
            }
        }
        public void InitializeCache()
        {
            gameObject.SetActive(true);
        }
        /// <summary>
        /// Stops the coroutine and nulls its handle so OnEnable will not restart it. It also drops
        /// every OnParticleDestroy subscriber, so the next user starts with none.
        /// </summary>
        public void ReleaseCache()
        {
            StopAutoDestroy();
            OnParticleDestroy = null;
            gameObject.SetActive(false);
            if (proxyObject != null)
            {
                proxyObject.ReferenceObject = null;
                proxyObject = null;
            }
        }
        /// <summary>
        /// Only attaches to the root: a named node, or canAddTooRoot set to false, is refused with
        /// false.
        /// </summary>
        public bool AddChild(IVisualTransform child, string nodeName = null, bool canAddTooRoot = true)
        {
            if (!string.IsNullOrEmpty(nodeName) || !canAddTooRoot)
                return false;
            child.Parent = this;
            return true;
        }
        /// <summary>
        /// Accepts only this object's own transform as the target.
        /// </summary>
        public bool AddChild(IVisualTransform child, Transform targetTransform)
        {
            if (targetTransform != transform)
                return false;
            child.Parent = this;
            return true;
        }
        public void Play()
        {
            if (CreatorParticle != null)
            {
                // Includes inactive children, so properties on disabled parts also receive the
                // creator before playback.
                var properites = GetComponentsInChildren<IParticleChangeProperty>(true);
                foreach (var property in properites)
                {
                    property.CreatorObject = CreatorParticle;
                }
            }
            if (options.ClearOnPlay)
            {
                Clear();
            }
            particle?.Play();
        }
        public void Stop()
        {
            particle?.Stop(true);
            if (options.ClearOnStop)
            {
                Clear();
            }
        }
        public void Clear()
        {
            particle?.Clear(true);
        }
        /// <summary>
        /// ManualInstant pools at once. ManualWhenEnd detaches, stops emission and pools after the
        /// remaining particles die out. AutoWhenEnd reaches the default branch and only logs, since
        /// that mode already started the coroutine in Initialize.
        /// </summary>
        public void Destroy()
        {
            switch (options.Destroy)
            {
                case ParticleOptions.DestroyMode.ManualInstant:
                    SendToCache();
                    break;
                case ParticleOptions.DestroyMode.ManualWhenEnd:
                    Parent = null;
                    Stop();
                    StartAutoDestroy();
                    break;
                default:
                    Debug.LogErrorVisuals("Not implement Particle destroying type");
                    break;
            }
        }
        public ParticleConfig GetConfig()
        {
            return particleConfig;
        }

        protected void StartAutoDestroy()
        {
            // Stops any running coroutine first, so only one auto-destroy loop runs.
            StopAutoDestroy();
            autoDestroyCoroutine = StartCoroutine(AutoDestroyCorotinue());
        }
        protected void StopAutoDestroy()
        {
            if (autoDestroyCoroutine != null)
                StopCoroutine(autoDestroyCoroutine);
            autoDestroyCoroutine = null;
        }
        protected IEnumerator AutoDestroyCorotinue()
        {
            // A do-while, so at least one 0.5 s wait passes before the first check; e.g. particles
            // alive for 1.2 s are pooled after the third check, at about 1.5 s.
            do
            {
                yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(ALIVE_CHEKINK_DELAY));
            } while (IsAlive);
            SendToCache();
            yield break;
        }
        protected void SendToCache()
        {
            // Subscribers are told before the parent is cleared and the object is handed back to
            // the factory.
            OnParticleDestroy?.Invoke(this);
            Parent = null;
            SharedSingletons.Game.Factories.ParticlesFactory.SendToCache(this);
        }

        protected void CheckForDetachFromParent()
        {
            if (options.DetachFromParent && Parent != null)
            {
                Parent = null;
            }
        }

        [JetBrains.Annotations.UsedImplicitly]
        protected virtual void Awake()
        {
            particle = GetComponent<ParticleSystem>();
            var renderers = GetComponentsInChildren<Renderer>(true);
            Fader.AddRenderers(renderers);
            particleFader.InitializeParticle(this);
        }

        [JetBrains.Annotations.UsedImplicitly]
        protected virtual void OnEnable()
        {
            // Unity stops coroutines when the GameObject is deactivated but the handle stays set,
            // so re-enabling restarts the wait. ReleaseCache clears the handle so that pooled
            // objects skip this.
            if (autoDestroyCoroutine != null)
            {
                StartAutoDestroy();
            }
        }

        [JetBrains.Annotations.UsedImplicitly]
        protected void OnDestroy()
        {
            // Undoes what Awake set up on the fader and drops the creator reference.
            Fader.Reset();
            CreatorParticle = null;
            Fader.ClearRenders();
            particleFader.ReleaseParticle();
        }

        UnityEngine.GameObject IMonoBehaviour.gameObject => this.gameObject;
    
        int IHasInstanceID.GetInstanceID()
        {
            return this.GetInstanceID();
        }
        Transform IHasTransform.transform => this.transform;
    }
}
