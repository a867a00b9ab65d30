namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// A resist that a ResistConfig creates for a game object.
    /// </summary>
    public interface IResist
    {
    }
}
