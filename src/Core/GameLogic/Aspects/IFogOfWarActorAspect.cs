using System;
using Core.ComplexValue;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// How the owner is seen through the fog of war: visible to the local team or not, and
    /// invisible by effects.
    /// </summary>
    public interface IFogOfWarActorAspect : IAspect, IReleasable
    {
        bool IsVisible { get; }
        ComplexBoolValue IsInvisible { get; }
        Action<bool> OnVisibleChanged { get; set; }
        Action<bool> OnInvisibleChanged { get; set; }
    }
}
