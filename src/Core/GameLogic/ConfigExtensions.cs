/*
 * Helpers for config arrays that hold one entry per team, and for searching configs by PlayFab id.
 * A single-element array is shared by all teams. A longer array is indexed by the owner's team
 * number, looked up through the in-game users list.
 */
using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic
{
    public static class ConfigExtensions
    {
        public static bool ByTeamHas<T>(this T[] arrayByTeam)
        {
            return arrayByTeam != null && arrayByTeam.Length > 0;
        }

        public static int ByTeamGetId<T>(this T[] arrayByTeam, IGameObject owner)
        {
            // Assumes a non-null array; ByTeamGet checks that with ByTeamHas before calling here.
            if (arrayByTeam.Length > 1)
            {
                // Out-of-range teams map to the last entry. For example, with 2 entries and team
                // value 3, Clamp(3, 0, 1) gives index 1.
                return UnityEngine.Mathf.Clamp((int)SharedSingletons.Game.InGameUsers.Get(owner.UserId).Team, 0, arrayByTeam.Length - 1);
            }

            return 0;
        }

        public static T ByTeamGet<T>(this T[] arrayByTeam, IGameObject owner)
        {
            if (!arrayByTeam.ByTeamHas())
            {
                return default(T);
            }

            return arrayByTeam[arrayByTeam.ByTeamGetId(owner)];
        }

        public static bool ContainsPlayFabId(this IEnumerable<IPlayfabIdConfig> configsWithPlayFabId, string playFabId)
        {
            if (configsWithPlayFabId == null || string.IsNullOrEmpty(playFabId))
            {
                return false;
            }

            foreach (var config in configsWithPlayFabId)
            {
                // The null-conditional skips null entries in the collection instead of throwing.
                if (config?.PlayFabId == playFabId)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
