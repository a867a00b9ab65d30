/*
 * Time range that adds a showing time and a hiding time.
 */
namespace UnityHelpers
{
    public interface IHasTimeRangeWithFade : IHasTimeRange
    {
        float ShowingTime { get; }

        float HidingTime { get; }
    }
}
