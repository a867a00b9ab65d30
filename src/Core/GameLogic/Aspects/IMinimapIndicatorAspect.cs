/*
 * Aspect that takes a movable mini-map indicator, generic over any UIMiniMapIndicator type.
 */
using System.Runtime.CompilerServices;
using Assets.Scripts.UI.MiniMap.Indicators;

namespace Core.GameLogic.Aspects
{
    public interface IMinimapIndicatorAspect : IAspect, IReleasable
    {
        void SetIndicator<T>(UIMiniMapMovableIndicator<T> indicator) where T : UIMiniMapIndicator;
    }
}
