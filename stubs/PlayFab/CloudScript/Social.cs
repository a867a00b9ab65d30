// Stand-in for the game's server code on PlayFab: friends (requests tagged "requester" on the sender's
// side and "requestee" on the receiver's), reports with the bans that they bring, and the admins' ban.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Social
    {
        private const string Requester = "requester";
        private const string Requestee = "requestee";
        /// <summary>The read-only record of the reports against the player and the bans they brought, by kind ("chat", "ingame").</summary>
        private const string Reports = "reports";

        internal static void Register()
        {
            // Sends a friend request, or accepts the one that the other player sent.
            Server.Add("sendFriendRequest", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                PlayFabBackEnd.Player friend = PlayFabBackEnd.FindPlayer(Server.Arg(call, "friendPlayFabId"));
                if (friend == null || friend == player)
                {
                    return Error("No such player");
                }

                if (Tags(player, friend).Contains(Requestee))
                {
                    Tags(player, friend).Clear();
                    Tags(friend, player).Clear();
                    return new JsonObject { { "status", "OK" } };
                }

                if (player.Friends.Contains(friend.PlayFabId))
                {
                    return Error("The player is already a friend or asked");
                }

                Befriend(player, friend, Requester);
                Befriend(friend, player, Requestee);
                return new JsonObject { { "status", "OK" } };
            });

            Server.Add("removeFriend", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                PlayFabBackEnd.Player friend = PlayFabBackEnd.FindPlayer(Server.Arg(call, "friendPlayFabId"));
                if (friend == null || !player.Friends.Contains(friend.PlayFabId))
                {
                    return Error("Not a friend");
                }

                Unfriend(player, friend);
                Unfriend(friend, player);
                return new JsonObject { { "status", "OK" } };
            });

            // A report (a like counts nothing) against the player with that display name; the
            // title's "ReportsBan" number of them bans the player for its hours.
            Server.Add("reportPlayer", call =>
            {
                string name = Server.Arg(call, "userName");
                PlayFabBackEnd.Player reported = PlayFabBackEnd.Players.Values.FirstOrDefault(p => p.DisplayName == name);
                if (reported == null || reported == Server.Caller(call))
                {
                    return Error("No such player");
                }

                if (Server.Arg(call, "isReport") != "True")
                {
                    return new JsonObject { { "status", "OK" } };
                }

                JsonObject rule = Server.Title<JsonObject>("ReportsBan") ?? new JsonObject();
                JsonObject reports = Server.ReadOnly(reported, Reports);
                JsonObject state = Kind(reports, Server.Arg(call, "type") == "Chat" ? "chat" : "ingame");
                int count = Convert.ToInt32(state.GetValueOrDefault("count", 0)) + Convert.ToInt32(Server.Arg(call, "reasonsCount"));
                if (rule.ContainsKey("reports") && count >= Convert.ToInt32(rule["reports"]))
                {
                    long duration = Convert.ToInt64(rule["hours"]) * 3600000;
                    state["banEnd"] = Server.UnixMilliseconds(DateTime.UtcNow) + duration;
                    state["banDuration"] = duration;
                    state["told"] = false;
                    count = 0;
                }

                state["count"] = count;
                Server.WriteReadOnly(reported, Reports, reports);
                return new JsonObject { { "status", "OK" } };
            });

            Server.Add("getChatReportsState", call => BanState(Server.Caller(call), "chat"));
            Server.Add("getIngameReportsState", call => BanState(Server.Caller(call), "ingame"));

            // An admin (read-only "admin") bans an account, which the back end then refuses at login.
            Server.Add("adminBanUser", call =>
            {
                PlayFabBackEnd.Player target = PlayFabBackEnd.FindPlayer(Server.Arg(call, "AttackPlayFabID"));
                if (!Server.Caller(call).ReadOnlyData.ContainsKey("admin") || target == null)
                {
                    return Error("Not allowed");
                }

                target.Banned = true;
                return new JsonObject { { "status", "OK" } };
            });
        }

        /// <summary>The ban of that kind in milliseconds; the start of a ban and its end are each told once.</summary>
        private static JsonObject BanState(PlayFabBackEnd.Player player, string kind)
        {
            JsonObject reports = Server.ReadOnly(player, Reports);
            JsonObject state = Kind(reports, kind);
            long remaining = Math.Max(0, Convert.ToInt64(state.GetValueOrDefault("banEnd", 0L)) - Server.UnixMilliseconds(DateTime.UtcNow));
            bool banned = state.ContainsKey("banEnd");
            bool told = Convert.ToBoolean(state.GetValueOrDefault("told", true));
            var result = new JsonObject
            {
                { "status", "OK" },
                { "remainingBanDuration", remaining },
                { "totalBanDuration", state.GetValueOrDefault("banDuration", 0L) },
                { "showWarning", 0 },
                { "showBanStarted", banned && remaining > 0 && !told ? 1 : 0 },
                { "showBanFinished", banned && remaining == 0 ? 1 : 0 },
            };
            if (banned)
            {
                state["told"] = true;
                if (remaining == 0)
                {
                    state.Remove("banEnd");
                }

                Server.WriteReadOnly(player, Reports, reports);
            }

            return result;
        }

        private static JsonObject Kind(JsonObject reports, string kind)
        {
            if (!(reports.GetValueOrDefault(kind) is JsonObject state))
            {
                reports[kind] = state = new JsonObject();
            }

            return state;
        }

        private static List<string> Tags(PlayFabBackEnd.Player player, PlayFabBackEnd.Player friend)
        {
            return player.FriendTags.TryGetValue(friend.PlayFabId, out List<string> tags) ? tags : new List<string>();
        }

        private static void Befriend(PlayFabBackEnd.Player player, PlayFabBackEnd.Player friend, string tag)
        {
            player.Friends.Add(friend.PlayFabId);
            player.FriendTags[friend.PlayFabId] = new List<string> { tag };
        }

        private static void Unfriend(PlayFabBackEnd.Player player, PlayFabBackEnd.Player friend)
        {
            player.Friends.Remove(friend.PlayFabId);
            player.FriendTags.Remove(friend.PlayFabId);
        }

        private static JsonObject Error(string message)
        {
            return new JsonObject { { "status", "ERROR" }, { "message", message } };
        }
    }
}
