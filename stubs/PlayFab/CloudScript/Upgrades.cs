// Stand-in for the game's server code on PlayFab: the upgrades' functions (the player's upgrade
// records kept in step with the title's upgrade settings).
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Upgrades
    {
        internal static void Register()
        {
            // The player's upgrades are made from the title's settings: a new player has none yet.
            Server.Add("refreshUpgrade", call =>
            {
                Server.SetCondition(Server.Caller(call), "UpgradesRefresh", true);
                return new JsonObject { { "ResultInfo", "OK" } };
            });

            // The heroes' chip upgrades are recounted for the title's chips version; the last batch records it.
            Server.Add("recalculateCharactersUpgrades", call =>
            {
                if (Server.Args(call).TryGetValue("IsLast", out object last) && last is bool isLast && isLast)
                {
                    Server.SetCondition(Server.Caller(call), "ChipsUpgradesVersion", ChipsVersion());
                }

                return new JsonObject { { "ResultInfo", "OK" } };
            });
        }

        /// <summary>The title's chips version: "upgradableItems".upgrades.version.</summary>
        internal static int ChipsVersion()
        {
            JsonObject upgradable = Server.Title<JsonObject>("upgradableItems");
            return upgradable != null && upgradable.TryGetValue("upgrades", out object upgrades) && upgrades is JsonObject json &&
                   json.TryGetValue("version", out object version)
                ? System.Convert.ToInt32(version)
                : 0;
        }
    }
}
