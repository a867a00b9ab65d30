// Stand-in for the game's server code on PlayFab: the players' guns (the catalog's guns that every
// player holds).
using System.Collections.Generic;
using System.Linq;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Guns
    {
        internal static void Register()
        {
            Server.Add("isGunsRefreshed", call => new JsonObject { { "result", Missing(Server.Caller(call)).Count == 0 ? "true" : "false" } });

            // Grants the guns that the player lacks; none is sold, so the game reloads the inventory.
            Server.Add("grantAllGunsToUser", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                List<string> missing = Missing(player);
                foreach (string gun in missing)
                {
                    Server.Grant(player, Server.DefaultCatalog, gun);
                }

                return new JsonObject { { "granted", missing } };
            });
        }

        /// <summary>The catalog's guns that are not bought and that the player does not hold.</summary>
        private static List<string> Missing(PlayFabBackEnd.Player player)
        {
            return Server.Catalog(Server.DefaultCatalog, "Gun")
                .Where(gun => (gun.Tags == null || !gun.Tags.Contains("purchasable")) && !Characters.Owns(player, gun.ItemId))
                .Select(gun => gun.ItemId).ToList();
        }
    }
}
