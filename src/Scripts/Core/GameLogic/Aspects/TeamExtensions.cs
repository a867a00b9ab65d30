/*
 * Maps a team to the water bottle state for that team capturing; Team0 and Team1 have their own
 * states and every other team gives Undefined.
 */
using Core;
using Core.GameLogic.Aspects;

namespace Scripts.Core.GameLogic.Aspects
{
    
    public static class TeamExtensions
    {
        public static WaterBottleState GetState(this Team team)
        {
            switch (team)
            {
                case Team.Team0:
                    return WaterBottleState.Team0CaptureProgress;
                case Team.Team1:
                    return WaterBottleState.Team1CaptureProgress;
                default:
                    return WaterBottleState.Undefined;
            }
        }
    }
}
