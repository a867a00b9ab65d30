namespace Core.Groups
{
    /// <summary>
    /// A group that a game object belongs to (set in its ObjectGroupsConfig); targeting, damage
    /// sharing and statistics go by these.
    /// </summary>
    public enum ObjectGroup
    {
        Player,
        UserObject,
        Reinforcement,
        WDReinforcement,
        Tower,
        Barrel
    }
}
