using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// The hog's ultimate.
    /// </summary>
    public interface IHogUltAspect : IAspect
    {
    }
}
