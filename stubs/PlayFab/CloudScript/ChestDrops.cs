// Stand-in for the game's server code on PlayFab: the chests that matches drop, counted in the
// player's read-only "ChestDrop" record (the chances left of each kind, which the server sets after a match).
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class ChestDrops
    {
        internal const string Record = "ChestDrop";

        internal static void Register()
        {
            // A won match's chest (the title's "finishGameRewardsInfo".winMatchChest) for one of the player's win-match chances: its contents are granted.
            Server.Add("grantChestToken", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                JsonObject drops = Server.ReadOnly(player, Record);
                string type = Server.Arg(call, "type");
                if (type != "winMatch" || !drops.TryGetValue(type, out object chances) || Convert.ToInt32(chances) <= 0)
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "No chest to drop" } };
                }

                drops[type] = Convert.ToInt32(chances) - 1;
                Server.WriteReadOnly(player, Record, drops);
                JsonObject rewards = Server.Title<JsonObject>("finishGameRewardsInfo");
                string chest = rewards != null && rewards.TryGetValue("winMatchChest", out object id) ? id.ToString() : "Chest_basic";
                List<ItemInstance> granted = PlayFabBackEnd.GrantContents(player, Chests.Catalog, PlayFabBackEnd.Containers[chest]);
                string result = JsonWrapper.SerializeObject(new JsonObject { { "TableResultItemId", chest }, { "GrantedItems", granted } });
                return new JsonObject { { "status", "OK" }, { "result", result } };
            });
        }
    }
}
