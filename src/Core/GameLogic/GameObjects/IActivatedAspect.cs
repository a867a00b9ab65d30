/*
 * Declares an aspect with an activation flag and a callback for its changes.
 */
using System;

namespace Core.GameLogic.GameObjects
{
    public interface IActivatedAspect : Aspects.IAspect, IReleasable
    {
        Action<bool> OnChangeActivate { get; set; }
        bool IsActivated { get; }
    }
}
