/*
 * Generic base for affectors that keeps the typed config, caster, stack count and remaining
 * lifetime, and routes the IAffector lifecycle to abstract hooks. Start stores the caster and then
 * calls CustomStart. Each Update first subtracts the frame's Time.deltaTime from RemainingLiveTime
 * and then calls CustomUpdate. Dispose calls CustomDispose before clearing the caster, and Stack
 * increments the count before calling OnChangeStack. BaseResist is an empty generic base for
 * IResist types.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public abstract class BaseAffector<TConfig> : IAffector where TConfig : AffectorConfig
    {
        public TConfig Config { get; protected set; }

        /// <summary>
        /// Explicit implementation so the untyped IAffector interface still sees the typed config.
        /// </summary>
        AffectorConfig IAffector.Config => Config;
        public IGameObject Caster { get; private set; }
        public float Resist { get; private set; }
        public int CountStackAffectors { get; set; }
        public AffectorTag[] AffectorTags => Config.AffectorTags;
        public float RemainingLiveTime { get; set; }
        public int AffectorHash { get; private set; }
        
        public void Initialize(int hash)
        {
            AffectorHash = hash;
        }

        private void UpdateTimers()
        {
            // Only counts down and can go below zero; nothing in this class reacts when it does.
            RemainingLiveTime -= Time.deltaTime;
        }
        
        public void Start(IGameObject target, IGameObject caster)
        {
            Caster = caster;
            CustomStart();
        }

        protected abstract void CustomStart(); 

        public void Dispose()
        {
            // Runs before Caster is cleared, so a subclass can still read the caster while tearing
            // down.
            CustomDispose();
            Caster = null;
        }

        protected abstract void CustomDispose();

        public void Stack()
        {
            CountStackAffectors++;
            OnChangeStack();
        }

        protected BaseAffector(TConfig config)
        {
            Config = config;
        }
        
        public void Update()
        {
            UpdateTimers();

            CustomUpdate();
        }

        protected abstract void CustomUpdate();
        
        protected virtual void OnChangeStack()
        {
        }
    }

    public abstract class BaseResist<TConfig> : IResist where TConfig : ResistConfig
    {
        protected BaseResist()
        {
        }
    }
}
