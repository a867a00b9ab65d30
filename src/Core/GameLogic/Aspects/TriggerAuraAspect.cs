/*
 * Holds a switchable aura's state: two sets of affectors, each stored with its caster and process
 * context, plus enter and exit callbacks. Starting the aspect reads the update delay from its
 * TriggerAuraAspectConfig. Release drops the callbacks, and CopyEvents carries them over from an
 * earlier realization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityHelpers.Collections;

namespace Core.GameLogic.Aspects
{
    public class TriggerAuraAspect: BaseSwitchableAspect, IAuraAspect
    {
        private readonly HashSet<AffectorContextContainer> inAuraAffectors = new HashSet<AffectorContextContainer>();
        private readonly HashSet<AffectorContextContainer> updatableAuraAffectors = new HashSet<AffectorContextContainer>();
        private readonly QueuedHashSet<IGameObject> objectsInAura = new QueuedHashSet<IGameObject>();
        private readonly Dictionary<int, List<IAffector>> impossedAffectors = new Dictionary<int, List<IAffector>>();
        public Action<IGameObject> OnObjectEnterAura { get; set; }
        public Action<IGameObject> OnObjectExitAura { get; set; }
        /// <summary>
        /// Countdown value, seeded from Config.UpdateDelay when the aspect starts.
        /// </summary>
        private float nextUpdateDelay;

        public void AddInAuraAffector(AffectorConfig affector, IGameObject affectorCaster, ProcessContext context)
        {
            inAuraAffectors.Add(new AffectorContextContainer(affector, affectorCaster, context));
        }

        public void AddUpdatableAffector(AffectorConfig affector, IGameObject affectorCaster, ProcessContext context)
        {
            updatableAuraAffectors.Add(new AffectorContextContainer(affector, affectorCaster, context));
        }

        private TriggerAuraAspectConfig Config => GetConfig<TriggerAuraAspectConfig>();

        public override void StartAspect()
        {
            // This runs on each start, so a restarted aspect begins again with the full configured
            // delay.
            nextUpdateDelay = Config.UpdateDelay;
        }

        public override void AllAspectsStarted()
        {
        }

        public override void Release()
        {
            // Clearing the delegates stops the released aspect from invoking its subscribers or
            // holding on to them.
            OnObjectEnterAura = null;
            OnObjectExitAura = null;
        }
        public override void CopyEvents(IAspect oldRealization)
        {
            // The old realization is cast to IAuraAspect so that its enter and exit subscribers
            // move to this one.
            var aura = oldRealization.Cast<IAuraAspect>();
            OnObjectEnterAura = aura.OnObjectEnterAura;
            OnObjectExitAura = aura.OnObjectExitAura;
        }
    }
}
