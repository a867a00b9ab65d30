// Stand-in for the game's server code on PlayFab: the heroes' functions (the first heroes, the heroes
// that the level slots grant, the week's free heroes).
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Characters
    {
        private const string GrantInfo = "CharacterGrantInfo";
        private const string Rotation = "rotationInfo";

        internal static void Register()
        {
            Server.Add("getFirstCharactersPack", GrantFreeCharacters);
            Server.Add("grantMissedCharacters", GrantFreeCharacters);

            // A hero for the next level slot ("CharsUnlockLevels"), while the player's level reaches it.
            Server.Add("getCharacter", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                string characterId = Server.Arg(call, "characterId");
                CatalogItem character = Server.Catalog(Server.DefaultCatalog, "character").FirstOrDefault(i => i.ItemId == characterId);
                JsonObject grantInfo = Server.ReadOnly(player, GrantInfo);
                var granted = grantInfo.TryGetValue("grantedOnLevels", out object levels) ? ((JsonArray)levels).ToList() : new List<object>();
                List<int> slots = Server.Title<List<int>>("CharsUnlockLevels") ?? new List<int>();
                int level = Account.Level(player);
                if (character == null || Owns(player, characterId))
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "The hero can't be granted" } };
                }

                if (granted.Count >= slots.Count || level < slots[granted.Count])
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "No free hero slot" } };
                }

                Server.Grant(player, Server.DefaultCatalog, characterId);
                granted.Add(level);
                grantInfo["grantedOnLevels"] = granted;
                Server.WriteReadOnly(player, GrantInfo, grantInfo);
                return new JsonObject { { "status", "OK" }, { "characterId", characterId } };
            });

            // The week's free heroes: the catalog's heroes that the player does not own and that are not premium, kept until the next rotation.
            Server.Add("requireHeroRotation", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                JsonObject kept = Server.ReadOnly(player, Rotation);
                long now = Server.UnixMilliseconds(DateTime.UtcNow);
                if (kept.TryGetValue("nextRotationTime", out object next) && Convert.ToInt64(next) > now)
                {
                    return new JsonObject { { "status", "alreadyHasRotation" }, { "nextRotationTime", next } };
                }

                List<string> heroes = Server.Catalog(Server.DefaultCatalog, "character")
                    .Where(c => !Owns(player, c.ItemId) && !Server.CustomData(c).ContainsKey("premiumChar"))
                    .Select(c => c.ItemId).ToList();
                if (heroes.Count == 0)
                {
                    return new JsonObject { { "status", "doesntHaveHeroForRotation" } };
                }

                var info = new JsonObject { { "heroes", heroes }, { "nextRotationTime", now + (long)TimeSpan.FromDays(7).TotalMilliseconds } };
                Server.WriteReadOnly(player, Rotation, info);
                return new JsonObject { { "status", "grantNewRotation" }, { "info", JsonWrapper.SerializeObject(info) } };
            });
        }

        /// <summary>The heroes that every player has from the start: those that unlock at level 0 and are neither bought nor premium.</summary>
        private static object GrantFreeCharacters(PlayFabBackEnd.CloudScriptCall call)
        {
            PlayFabBackEnd.Player player = Server.Caller(call);
            var granted = new List<string>();
            foreach (CatalogItem character in Server.Catalog(Server.DefaultCatalog, "character"))
            {
                JsonObject data = Server.CustomData(character);
                bool free = !data.ContainsKey("unlockLevel") || data["unlockLevel"]?.ToString() == "0";
                bool bought = character.Tags != null && (character.Tags.Contains("buyable-character") || character.Tags.Contains("purchasable"));
                if (free && !bought && !data.ContainsKey("premiumChar") && !Owns(player, character.ItemId))
                {
                    Server.Grant(player, Server.DefaultCatalog, character.ItemId);
                    granted.Add(character.ItemId);
                }
            }

            Server.SetCondition(player, "GrantFreeCharacter", true);
            return new JsonObject { { "ResultInfo", granted } };
        }

        internal static bool Owns(PlayFabBackEnd.Player player, string itemId)
        {
            return player.Inventory.Any(i => i.ItemId == itemId);
        }
    }
}
