/*
 * Declares an aspect that displays a gold amount given as a float.
 */
namespace Core.GameLogic.Aspects.GoldVisual
{
    public interface IGoldVisualAspect : IAspect, IReleasable
    {
        void ShowGold(float value);
    }
}
