using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// The rabbit's ultimate, on the character.
    /// </summary>
    public interface IRabbitUltCharacterAspect : IAspect
    {
    }
}
