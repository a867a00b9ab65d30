namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Marks an object that counts for quests.
    /// </summary>
    public interface IQuestElementAspect : IAspect
    {
    }
}
