// Stand-in for the game's server code on PlayFab: the account's functions (level, default conditions, the paid name change).
using System.Collections.Generic;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Account
    {
        internal static void Register()
        {
            // The player's level.
            Server.Add("getPlayerLevel", call =>
            {
                PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(Server.Arg(call, "playerPlayfabID") ?? call.PlayFabId);
                if (player == null)
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "No such player" } };
                }

                return new JsonObject { { "status", "OK" }, { "playerLevelValue", Level(player) } };
            });

            // Turns experience into levels: level i + 1 takes LevelsExperience[i + 1] experience.
            Server.Add("buyLevels", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                List<int> levels = Server.Title<List<int>>("LevelsExperience") ?? new List<int>();
                int level = Level(player);
                while (level + 1 < levels.Count && Server.Balance(player, "EX") >= levels[level + 1])
                {
                    Server.Pay(player, "EX", levels[level + 1]);
                    level++;
                }

                player.ReadOnlyData["level"] = level.ToString();
                return new JsonObject { { "status", "OK" }, { "Level", level }, { "Balance", Server.Balance(player, "EX") } };
            });

            // A new account's conditions: its upgrades start as they are, at the title's chips version.
            Server.Add("setDefaultConditionKingdom", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                Server.SetCondition(player, "UpgradesRefresh", true);
                Server.SetCondition(player, "ChipsUpgradesVersion", Upgrades.ChipsVersion());
                return new JsonObject { { "result", "OK" } };
            });

            // A paid change of the display name: the title's price in MO.
            Server.Add("payForChangeNameFeature", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                int price = int.Parse(PlayFabBackEnd.TitleData["changeNamePrice"]);
                return Server.Pay(player, "MO", price)
                    ? new JsonObject { { "status", "OK" }, { "Balance", Server.Balance(player, "MO") } }
                    : new JsonObject { { "status", "ERROR" }, { "message", "Not enough MO for the name change" } };
            });
        }

        /// <summary>The level that the player has bought with experience (read-only "level").</summary>
        internal static int Level(PlayFabBackEnd.Player player)
        {
            return player.ReadOnlyData.TryGetValue("level", out string level) ? int.Parse(level) : 0;
        }
    }
}
