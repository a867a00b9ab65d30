namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// What an upgrades config creates for an object (see UpgradesConfig.Create).
    /// </summary>
    public interface IUpgrade
    {
    }
}
