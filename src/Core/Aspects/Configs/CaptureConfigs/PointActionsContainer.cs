namespace Core.Aspects.Configs.CaptureConfigs
{
    /// <summary>
    /// One entry of a door's per-point-state actions (ActionOnPointDoorConfig.PointsStateActions);
    /// nothing in the game reads its contents yet.
    /// </summary>
    [System.Serializable]
    public class PointActionsContainer
    {
    }
}
