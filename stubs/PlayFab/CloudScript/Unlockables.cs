// Stand-in for the game's server code on PlayFab: the unlockable items' functions.
using System.Collections.Generic;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Unlockables
    {
        /// <summary>The read-only record of the player's unlocked items: the time each unlock started (unix milliseconds), "" once unlocked.</summary>
        internal const string Record = "unlockItems";

        internal static void Register()
        {
            // The player's unlocked and unlocking items.
            Server.Add("readPlayerUnlockableItemsState", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                return new JsonObject
                {
                    { "status", "OK" },
                    { "unlockItems", JsonWrapper.SerializeObject(Server.ReadOnly(player, Record)) },
                    { "unlockedByTime", JsonWrapper.SerializeObject(new List<string>()) },
                };
            });
        }
    }
}
