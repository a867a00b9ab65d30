namespace Core.GameLogic.Aspects.Movable.Helpers
{
    /// <summary>
    /// A warp effect handed to a movable aspect through AppendWarpEffector; the aspect drops it
    /// again by its key in DisposeWarpEffect.
    /// </summary>
    public class WarpMoveEffector
    {
    }
}
