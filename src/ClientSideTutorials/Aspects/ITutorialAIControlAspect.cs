using Core.GameLogic.Aspects;

namespace ClientSideTutorials.Aspects
{
    /// <summary>
    /// Control of a tutorial unit by the AI states of its config.
    /// </summary>
    public interface ITutorialAIControlAspect : IAspect
    {
    }
}
