namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Tints the owner while affectors act on it, and flashes it when hit.
    /// </summary>
    public interface IColorizeAspect : IAspect
    {
        void ShowHitEffect();
    }
}
