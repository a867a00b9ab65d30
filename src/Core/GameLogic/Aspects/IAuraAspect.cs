/*
 * Aura aspect that accepts affectors, either in-aura or updatable, each with its caster and
 * ProcessContext, and raises enter and exit callbacks marked NotNull.
 */
using System;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;

namespace Core.GameLogic.Aspects
{
    public interface IAuraAspect : IAspect, IReleasable
    {
        void AddInAuraAffector(AffectorConfig affector, IGameObject affectorCaster, ProcessContext context);
        void AddUpdatableAffector(AffectorConfig affector, IGameObject affectorCaster, ProcessContext context);

        [NotNull] Action<IGameObject> OnObjectEnterAura { get; set; }
        [NotNull] Action<IGameObject> OnObjectExitAura { get; set; }
    }
}
