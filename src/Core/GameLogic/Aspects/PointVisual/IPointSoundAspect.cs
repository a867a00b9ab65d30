namespace Core.GameLogic.Aspects.PointVisual
{
    /// <summary>
    /// Plays a capture point's sound when the point is captured.
    /// </summary>
    public interface IPointSoundAspect : IAspect
    {
    }
}
