/*
 * Base for MonoBehaviour aspects. Initialize stores the owning game object and its config, and
 * Awake disables the component. The lifecycle and morph hooks are empty virtuals for subclasses to
 * override, and Release is left abstract.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Morphing;

namespace Core.GameLogic.Aspects
{
    public abstract class BaseAspect : UnityEngine.MonoBehaviour, IAspect
    {
        public AspectConfig AspectConfig { get; private set; }
        public Type InterfaceType { get; set; }
        public IGameObject Owner { get; private set; }

        public void Initialize(IGameObject owner, AspectConfig aspectConfig)
        {
            Owner = owner;
            AspectConfig = aspectConfig;
        }

        public virtual void AllAspectsStarted() { }
        public virtual void StartAspect() { }
        
        public virtual void Morph(IGameObject oldObject, Stack<MorphingObject> stack) { }
        public virtual void DeMorph(IGameObject oldObject, Stack<MorphingObject> stack) { }

        /// <summary>
        /// Uses as, so a config of another type yields null instead of throwing; the network base
        /// casts instead.
        /// </summary>
        protected TConfig GetConfig<TConfig>() where TConfig : AspectConfig => AspectConfig as TConfig;

        protected virtual void Awake()
        {
            enabled = false;
        }

        public abstract void Release();
    }
}
