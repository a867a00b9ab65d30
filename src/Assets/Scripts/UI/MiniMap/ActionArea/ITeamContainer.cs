/*
 * Contract for anything that reports an integer TeamId.
 */
using Core;

namespace Assets.Scripts.UI.MiniMap.ActionArea
{
    public interface ITeamContainer
    {
        int TeamId { get; }
    }
}
