/*
 * Declares a trap aspect that holds linked and deactivated pressure traps and a callback reporting
 * press state.
 */
using System;
using System.Collections.Generic;

namespace Core.GameLogic.Aspects.TrapAspects
{
    public interface ITrapAspect : IAspect, IReleasable
    {
        List<PressureTrapAspect> LinkedTraps { get; }
        List<PressureTrapAspect> DeactivatedTraps { get; }
        Action<bool> OnPressed { get; set; }
    }
}
