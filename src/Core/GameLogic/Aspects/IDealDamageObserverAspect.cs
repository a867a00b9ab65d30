/*
 * Notify and NotifyHeal report damage or healing dealt to a victim. OnDealDamage and OnDealHealing
 * are the matching callbacks, and TotalDealDamage and TotalDealHealing give running totals.
 */
using System;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects
{
    public interface IDealDamageObserverAspect : IAspect, IReleasable
    {
        void Notify(ContextFloatValue damage, IGameObject victim);
        void NotifyHeal(ContextFloatValue heal, IGameObject victim);

        Action<ContextFloatValue, IGameObject> OnDealDamage { get; set; }
        Action<ContextFloatValue, IGameObject> OnDealHealing { get; set; }

        float TotalDealDamage { get; }
        float TotalDealHealing { get; }
    }
}
