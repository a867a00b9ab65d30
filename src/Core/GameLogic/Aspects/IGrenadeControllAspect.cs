namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Controls a thrown grenade.
    /// </summary>
    public interface IGrenadeControllAspect : IAspect
    {
    }
}
