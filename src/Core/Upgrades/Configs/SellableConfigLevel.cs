namespace Core.Upgrades.Configs
{
    /// <summary>
    /// The upgradable fields of a sellable object's config, by their index in the upgrade entry.
    /// </summary>
    public enum SellableConfigLevel
    {
        Cost = 0
    }
}
