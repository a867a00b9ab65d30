/*
 * Time range with a start and an optional end; a null EndTime means no end is set.
 */
namespace UnityHelpers
{
    public interface IHasTimeRange
    {
        float StartTime { get; }

        float? EndTime { get; }
    }
}
