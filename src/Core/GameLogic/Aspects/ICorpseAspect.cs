namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Leaves a corpse and effects when the owner dies or morphs.
    /// </summary>
    public interface ICorpseAspect : IAspect
    {
    }
}
