/*
 * Aspect base adding a realization-switch callback and an abstract hook for copying events from
 * the replaced realization.
 */
using System;

namespace Core.GameLogic.Aspects
{
    public abstract class BaseSwitchableAspect : BaseAspect, ISwitchAspectRealization
    {
        public Action<IAspect> OnSwitchAspectRealization { get; set; }
        public abstract void CopyEvents(IAspect oldRealization);
    }
}
