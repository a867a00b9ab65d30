/*
 * Base for monitors that hold a caster and target, hook events in StartMonitoring, and call
 * UpdateCondition to re-check the config's condition. Initialize sets the objects, starts
 * monitoring, then stores the context and the starting value; Release stops monitoring and drops
 * the references. The change event fires only when the value flips, unless the config asks for
 * every update.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using System;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    public abstract class ConditionMonitor<T> : IConditionMonitor where T : ConditionMonitorConfig
    {
        public event Action<ProcessContext, IConditionMonitor, bool> OnConditionCnahge;

        public IGameObject RootOwner { get; private set; }
        public IGameObject Caster { get; private set; }
        public IGameObject Target { get; private set; }

        protected T Config;

        protected string CasterId;
        protected string TargetId;

        private ProcessContext context;
        private bool CurrentCondition { get; set; }

        public virtual bool GetCondition()
        {
            return Config.GetCondition(Caster, Target);
        }

        public virtual bool GetCondition(ProcessContext context, string owner, string target)
        {
            return Config.GetCondition(context, owner, target);
        }

        /// <summary>
        /// Registers caster and target in the context under fixed ids so the id-based GetCondition
        /// can find them; StartMonitoring runs before the context and starting value are stored.
        /// </summary>
        public void Initialize(ProcessContext context, IGameObject caster, IGameObject target)
        {            
            this.RootOwner = context.RootObject;

            this.Caster = caster;
            this.Target = target;

            this.CasterId = "999";
            this.TargetId = "998";

            context.SetUseCustomId(this.CasterId, caster);
            context.SetUseCustomId(this.TargetId, target);

            this.StartMonitoring();

            this.context = context;
            this.CurrentCondition = GetCondition(context, CasterId, TargetId);
        }

        /// <summary>
        /// Resolves caster and target from ids already held by the context.
        /// </summary>
        public void Initialize(ProcessContext context, string caster, string target)
        {            
            this.RootOwner = context.RootObject;
            this.CasterId = caster;
            this.TargetId = target;

            this.Caster = context.Get<IGameObject>(this.CasterId);
            this.Target = context.Get<IGameObject>(this.TargetId);

            this.StartMonitoring();

            this.context = context;
            this.CurrentCondition = GetCondition(context, CasterId, TargetId);
        }

        /// <summary>
        /// StopMonitioring must run before Target is cleared, because subclasses find the aspects
        /// to unsubscribe through Target.
        /// </summary>
        public void Release()
        {
            this.StopMonitioring();
            this.Caster = null;
            this.Target = null;
            this.context = null;

            this.RootOwner = null;
        }

        protected ConditionMonitor(T config)
        {
            this.Config = config;
        }

        protected abstract void StartMonitoring();
        protected abstract void StopMonitioring();

        /// <summary>
        /// Uses the overload based on Caster and Target, while the starting value came from the
        /// id-based overload.
        /// </summary>
        protected void UpdateCondition()
        {
            var condition = this.GetCondition();

            if(condition != CurrentCondition || this.Config.ReactOnAllUpdates)
            {
                CurrentCondition = condition;
                this.OnConditionCnahge?.Invoke(context, this, CurrentCondition);
            }
        }
    }
}
