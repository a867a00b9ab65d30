namespace Core.Configs.TargetingSystem
{
    /// <summary>
    /// Whether a target must also be hit by a ray from the owner to count as visible.
    /// </summary>
    public enum TargetingRaycastType
    {
        WithoutRaycast,
        WithRaycast
    }
}
