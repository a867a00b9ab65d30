/*
 * Declares an aspect that gives a capturer its capture coefficient.
 */
namespace Core.GameLogic.Aspects.CaptureAspects
{
    public interface ICapturerAspect : IAspect, IReleasable
    {
        float CaptureCoefficient { get; }
    }
}
