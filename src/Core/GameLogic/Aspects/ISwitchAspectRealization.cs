/*
 * CopyEvents takes events from the old realization; OnSwitchAspectRealization reports the switch.
 */
using System;

namespace Core.GameLogic.Aspects
{
    public interface ISwitchAspectRealization
    {
        void CopyEvents(IAspect oldRealization);

        Action<IAspect> OnSwitchAspectRealization { get; set; }
    }
}
