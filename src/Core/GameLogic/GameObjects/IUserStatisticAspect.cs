using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// Tracks the owner's battle statistics (hero spawns, performance, battle finish) for the local user.
    /// </summary>
    public interface IUserStatisticAspect : IAspect
    {
    }
}
