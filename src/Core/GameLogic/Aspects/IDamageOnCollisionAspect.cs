namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Marks an object that deals damage on collision.
    /// </summary>
    public interface IDamageOnCollisionAspect : IAspect
    {
    }
}
