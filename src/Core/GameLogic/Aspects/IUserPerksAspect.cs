namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Holds the perks of the owner's user.
    /// </summary>
    public interface IUserPerksAspect : IAspect
    {
    }
}
