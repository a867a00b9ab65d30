namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Marks an object that explodes when it dies.
    /// </summary>
    public interface IExplodeOnDeathAspect : IAspect
    {
    }
}
