// Stand-in for the game's server code on PlayFab: the special offers' functions. The title's offers
// ("offersConfig") become the player's offers, each with its run (state, times bought, shown at).
using System;
using System.Linq;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Offers
    {
        /// <summary>The read-only record of the player's offers, in the form the client parses (its answers carry it as "userOffersData").</summary>
        internal const string Record = "offersInfo";

        internal static void Register()
        {
            // The player's offers: those kept, and the title's offers that the player has not had yet.
            Server.Add("refreshUserOffers", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                JsonArray offers = PlayerOffers(player);
                foreach (JsonObject offer in Server.Title<JsonArray>("offersConfig") ?? new JsonArray())
                {
                    if (Find(offers, offer["id"] as string) == null)
                    {
                        offer["run"] = new JsonObject { { "state", "active" }, { "boughttimes", 0 }, { "showtime", Server.UnixMilliseconds(DateTime.UtcNow) } };
                        offers.Add(offer);
                    }
                }

                return Save(player, offers);
            });

            // Offers seen in a popup are not shown in one again.
            Server.Add("showedUserOffersPassage", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                JsonArray offers = PlayerOffers(player);
                if (Server.Args(call).TryGetValue("popup", out object popup) && popup is bool shownInPopup && shownInPopup)
                {
                    foreach (object id in (JsonArray)Server.Args(call)["showedOffers"])
                    {
                        JsonObject offer = Find(offers, id as string);
                        if (offer != null)
                        {
                            offer["popup"] = new JsonObject { { "enabled", true }, { "showed", true } };
                        }
                    }
                }

                return Save(player, offers);
            });

            // An offer bought with the game's currency: its price is paid, its items granted ("#GD:100" is
            // an amount of a currency, "catalog:itemId" an item); bought as often as it may be, it is sold out.
            Server.Add("buyUserOffer", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                JsonArray offers = PlayerOffers(player);
                JsonObject offer = Find(offers, Server.Arg(call, "targetUserOfferId"));
                var run = offer?["run"] as JsonObject;
                var pay = offer?["pay"] as JsonObject;
                if (run == null || run["state"] as string != "active")
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "No such offer" } };
                }

                if (!Server.Pay(player, pay["currency"] as string, Convert.ToInt32(pay["price"])))
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "Insufficient funds" } };
                }

                foreach (string item in ((JsonArray)offer["items"]).Cast<string>())
                {
                    string[] parts = item.Split(':');
                    if (parts[0].StartsWith("#"))
                    {
                        string currency = parts[0].Substring(1);
                        player.Currency[currency] = Server.Balance(player, currency) + int.Parse(parts[1]);
                    }
                    else
                    {
                        Server.Grant(player, parts.Length == 2 ? parts[0] : Server.DefaultCatalog, parts.Last());
                    }
                }

                int bought = Convert.ToInt32(run["boughttimes"]) + 1;
                int count = Convert.ToInt32(pay.TryGetValue("count", out object limit) ? limit : 0);
                run["boughttimes"] = bought;
                run["state"] = count > 0 && bought >= count ? "soldout" : "active";
                return Save(player, offers);
            });
        }

        private static JsonArray PlayerOffers(PlayFabBackEnd.Player player)
        {
            return Server.ReadOnly(player, Record).TryGetValue("offers", out object offers) ? (JsonArray)offers : new JsonArray();
        }

        private static JsonObject Find(JsonArray offers, string id)
        {
            return offers.Cast<JsonObject>().FirstOrDefault(o => o["id"] as string == id);
        }

        private static JsonObject Save(PlayFabBackEnd.Player player, JsonArray offers)
        {
            var record = new JsonObject { { "offers", offers } };
            Server.WriteReadOnly(player, Record, record);
            return new JsonObject { { "status", "OK" }, { "userOffersData", record } };
        }
    }
}
