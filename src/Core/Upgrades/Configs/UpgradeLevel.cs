namespace Core.Upgrades.Configs
{
    /// <summary>
    /// Which level's value an upgrade lookup gives; the value is the multiplier UpgradesHandler
    /// applies to the result (1 for the current level's value as it is).
    /// </summary>
    public enum UpgradeLevel
    {
        Current = 1
    }
}
