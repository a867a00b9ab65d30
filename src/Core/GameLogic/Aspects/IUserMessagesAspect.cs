namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Holds the messages shown to the owner's user.
    /// </summary>
    public interface IUserMessagesAspect : IAspect
    {
    }
}
