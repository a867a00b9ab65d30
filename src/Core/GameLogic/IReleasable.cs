namespace Core.GameLogic
{
    /// <summary>
    /// Something that gives back what it holds when its owner is released (aspects, visuals).
    /// </summary>
    public interface IReleasable
    {
        void Release();
    }
}
