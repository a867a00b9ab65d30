// Stand-in for the game's server code on PlayFab: the chests' functions.
using System.Collections.Generic;
using System.Linq;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Chests
    {
        /// <summary>The read-only record of when each chest container started opening (unix milliseconds, by instance id).</summary>
        internal const string Openings = "chestContainers";

        internal static void Register()
        {
            // The player's chest containers, each with the time it started opening ("0": not started).
            Server.Add("getChestContainersInfo", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                JsonObject openings = Server.ReadOnly(player, Openings);
                List<List<string>> containers = player.Inventory
                    .Where(i => i.ItemClass == "chest")
                    .Select(i => new List<string> { i.ItemInstanceId, openings.TryGetValue(i.ItemInstanceId, out object start) ? start.ToString() : "0" })
                    .ToList();
                return new JsonObject { { "status", "OK" }, { "chestContainersList", JsonWrapper.SerializeObject(containers) } };
            });
        }
    }
}
