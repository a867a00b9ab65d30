/*
 * Collects the affectors an aura applies and exposes enter and exit events for objects crossing
 * the aura. Each affector is stored with its caster and process context in one of two sets: one
 * for affectors applied while inside the aura, one for updatable ones. StartAspect reads the
 * update delay from config. Release clears both events, and CopyEvents takes over the event
 * subscribers of a previous IAuraAspect realization.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;
using UnityHelpers.Collections;

namespace Core.GameLogic.Aspects
{
    public class MathAuraAspect : BaseSwitchableAspect, IAuraAspect
    {
        public Action<IGameObject> OnObjectEnterAura { get; set; }
        public Action<IGameObject> OnObjectExitAura { get; set; }

        private readonly HashSet<AffectorContextContainer> inAuraAffectors = new HashSet<AffectorContextContainer>();
        private readonly HashSet<AffectorContextContainer> updatableAuraAffectors = new HashSet<AffectorContextContainer>();
        private readonly QueuedHashSet<IGameObject> objectsInAura = new QueuedHashSet<IGameObject>();
        private readonly Dictionary<int, List<IAffector>> impossedAffectors = new Dictionary<int, List<IAffector>>();

        private Core.GameLogic.Aspects.Configs.MathAuraAspectConfig Config => GetConfig<Core.GameLogic.Aspects.Configs.MathAuraAspectConfig>();

        private float nextUpdateDelay;

        public override void StartAspect()
        {
            nextUpdateDelay = Config.UpdateDelay;
        }

        public override void AllAspectsStarted()
        {
        }

        public override void Release()
        {
            // Clearing the delegates means no subscriber is called through this aspect after
            // release.
            OnObjectEnterAura = null;
            OnObjectExitAura = null;
        }


        public void AddInAuraAffector(AffectorConfig affector, IGameObject affectorCaster, ProcessContext context)
        {
            inAuraAffectors.Add(new AffectorContextContainer(affector, affectorCaster, context));
        }

        public void AddUpdatableAffector(AffectorConfig affector, IGameObject affectorCaster, ProcessContext context)
        {
            updatableAuraAffectors.Add(new AffectorContextContainer(affector, affectorCaster, context));
        }

        public override void CopyEvents(IAspect oldRealization)
        {
            // The old realization's delegates are assigned as they are, so subscribers registered
            // on it are invoked by this aspect's events too.
            var realization = oldRealization.Cast<IAuraAspect>();
            OnObjectEnterAura = realization.OnObjectEnterAura;
            OnObjectExitAura = realization.OnObjectExitAura;
        }
    }
}
