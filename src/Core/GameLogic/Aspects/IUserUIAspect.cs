/*
 * Declares a user UI aspect with a change callback, a forced equipment UI refresh, a silence flag
 * and input options.
 */
using System;
using Core.CombineValue;

namespace Core.GameLogic.Aspects
{
    public interface IUserUIAspect : IAspect, IReleasable
    {
        Action OnUIChanged { get; set; }
        void ForceUpdateEquipUi();
        CombineBoolValue SilenceModificator { get; set; }
        bool UseBindings { get; }
        bool UseSpecialJoystick { get; }
    }
}
