/*
 * Stands in for a particle object held as ReferenceObject and forwards each particle, cache and
 * transform call to it. Most calls tolerate a missing reference by doing nothing or returning
 * null, false or -1. CacheObjectReceiveType, Fader, CreatorParticle, Parent and CildTransforms
 * read the reference directly, so they need one to be set. Destroy notifications from the
 * reference are raised again by the proxy, so listeners receive the proxy rather than the object
 * behind it.
 */
using System;
using System.Collections.Generic;
using Core.FogOfWar.Faders;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using Core.Visual;
using Core.Visual.Particles;

namespace Core.Factories {
  public class ProxyParticleObject : ProxyObject<IParticleObject>, IParticleObject, IUseCache {
    public event Action<IParticleObject> OnParticleDestroy;

    #region Getters

    public UnityEngine.GameObject    gameObject { get { return ReferenceObject?.gameObject; } }
    public UnityEngine.Transform     transform  { get { return ReferenceObject?.transform;  } }
    public bool                      IsPlaying  { get { return ReferenceObject?.IsPlaying ?? false; } }
    public CacheObjectReceiveType    CacheObjectReceiveType
                                                { get { return ReferenceObject.CacheObjectReceiveType; } }
    public IFaderElement             Fader      { get { return ReferenceObject.Fader; } }
    public IGameObject               CreatorParticle
                                                {
      get { return ReferenceObject.CreatorParticle; }
      set { ReferenceObject.CreatorParticle = value; }
    }

    #endregion


    /// <summary>
    /// Without a reference this logs an error and returns -1, which marks the missing reference
    /// rather than a real instance id.
    /// </summary>
    public int GetInstanceID() {
      if (ReferenceObject != null) {
        return ReferenceObject.GetInstanceID();
      }

      Debug.LogError("Geting InstanceID for missed Proxy IParticleObject");
      return -1;
    }

    public void InitializeCache() => ReferenceObject?.InitializeCache();
    public void   ReleaseCache() => ReferenceObject?.ReleaseCache();

    public void Initialize(ParticleConfig config) { ReferenceObject?.Initialize(config); }
    public void Play()                            { ReferenceObject?.Play(); }
    public ParticleConfig GetConfig()             => ReferenceObject?.GetConfig();

    public void Stop()                            { ReferenceObject?.Stop(); }
    public void Clear()                           { ReferenceObject?.Clear(); }
    public void Destroy()                         { ReferenceObject?.Destroy(); }


    /// <summary>
    /// Overridden with an empty body, so it adds no step of its own.
    /// </summary>
    public override void PreReleaseCache() {/*тут пусто*/}

    /// <summary>
    /// Ignores the destroyed particle argument and passes this proxy to listeners instead.
    /// </summary>
    protected void OnReferenceParticleDestroy(IParticleObject particle)
    { OnParticleDestroy?.Invoke(this); }


    /// <summary>
    /// Detaching from the current reference stops its destroy events from reaching this proxy once
    /// it is replaced, and AfterChangeReferenceObject then attaches to the new reference.
    /// </summary>
    protected override void BeforeChangeReferenceObject() {
      if (ReferenceObject != null) {
        ReferenceObject.OnParticleDestroy -= OnReferenceParticleDestroy;
      }
    }

    protected override void AfterChangeReferenceObject() {
      if (ReferenceObject != null) {
        ReferenceObject.OnParticleDestroy += OnReferenceParticleDestroy;
      }
    }

    protected override IParticleObject GetSelfInterface() {
      return this;
    }

    #region IVisualTransform

    public IVisualTransform Parent                             {
      get => ReferenceObject.Parent;
      set => ReferenceObject.Parent = value;
    }
    public HashSet<IVisualTransform> CildTransforms { get => ReferenceObject.CildTransforms; }

    /// <summary>
    /// Returns false when there is no reference, like the other overload.
    /// </summary>
    public bool AddChild(IVisualTransform child,
                         string           nodeName         = null,
                         bool             canAddTooRoot = true) {
      return ReferenceObject?.AddChild(child, nodeName, canAddTooRoot) ?? false;
    }

    public bool AddChild(IVisualTransform child, UnityEngine.Transform targetTransform) {
      return ReferenceObject?.AddChild(child, targetTransform) ?? false;
    }
    #endregion
  }
}
