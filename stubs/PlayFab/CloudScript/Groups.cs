// Stand-in for the game's server code on PlayFab: the players' groups, kept as shared group data
// ("members", "membersStatus", "teamIds", "ranks", "playersLevels", one entry per member).
using System.Collections.Generic;
using System.Linq;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Groups
    {
        private const string LastGroup = "lastGroupId";
        private static readonly string[] Keys = { "members", "membersStatus", "teamIds", "ranks", "playersLevels" };

        internal static void Register()
        {
            // A group of the caller alone, named after the caller ("G_" and the PlayFab id).
            Server.Add("createGroup", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                Leave(player);
                string groupId = "G_" + player.PlayFabId;
                PlayFabBackEnd.SharedGroups[groupId] = Keys.ToDictionary(k => k, k => "[]");
                Join(player, groupId, 0);
                return new JsonObject { { "groupId", groupId } };
            });

            Server.Add("enterGroup", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                string groupId = Server.Arg(call, "groupId");
                if (groupId == null || !PlayFabBackEnd.SharedGroups.ContainsKey(groupId))
                {
                    throw new KeyNotFoundException("No group " + groupId);
                }

                Leave(player);
                Join(player, groupId, int.Parse(Server.Arg(call, "teamToJoin") ?? "0"));
                return new JsonObject { { "groupId", groupId } };
            });

            Server.Add("leaveGroup", call =>
            {
                Leave(Server.Caller(call));
                return new JsonObject { { "result", "OK" } };
            });

            // The group's owner takes a member out.
            Server.Add("kickFromGroup", call =>
            {
                PlayFabBackEnd.Player owner = Server.Caller(call);
                PlayFabBackEnd.Player member = PlayFabBackEnd.FindPlayer(Server.Arg(call, "playFabId"));
                if (member == null || !member.ReadOnlyData.TryGetValue(LastGroup, out string groupId) || groupId != "G_" + owner.PlayFabId)
                {
                    throw new KeyNotFoundException("The player is not in the caller's group");
                }

                Leave(member);
                return new JsonObject { { "result", "OK" } };
            });

            Server.Add("changeGroupUserStatus", call =>
            {
                PlayFabBackEnd.Player member = PlayFabBackEnd.FindPlayer(Server.Arg(call, "MemberId"));
                int status = int.Parse(Server.Arg(call, "StatusId") ?? "0");
                Dictionary<string, string> group = member != null && member.ReadOnlyData.TryGetValue(LastGroup, out string groupId)
                    ? PlayFabBackEnd.SharedGroups.GetValueOrDefault(groupId)
                    : null;
                int index = group == null ? -1 : Column<string>(group, "members").IndexOf(member.PlayFabId);
                if (index < 0)
                {
                    return new JsonObject { { "statusCode", 1 } };
                }

                List<int> statuses = Column<int>(group, "membersStatus");
                statuses[index] = status;
                group["membersStatus"] = JsonWrapper.SerializeObject(statuses);
                return new JsonObject { { "statusCode", 0 }, { "playerStatus", status } };
            });
        }

        private static void Join(PlayFabBackEnd.Player player, string groupId, int team)
        {
            Dictionary<string, string> group = PlayFabBackEnd.SharedGroups[groupId];
            Append(group, "members", player.PlayFabId);
            Append(group, "membersStatus", 0);
            Append(group, "teamIds", team);
            Append(group, "ranks", player.Statistics.GetValueOrDefault("rank"));
            Append(group, "playersLevels", Account.Level(player));
            player.ReadOnlyData[LastGroup] = groupId;
        }

        /// <summary>Takes the player out of the group it is in; an owner's group goes with its owner.</summary>
        private static void Leave(PlayFabBackEnd.Player player)
        {
            if (!player.ReadOnlyData.TryGetValue(LastGroup, out string groupId))
            {
                return;
            }

            player.ReadOnlyData.Remove(LastGroup);
            if (!PlayFabBackEnd.SharedGroups.TryGetValue(groupId, out Dictionary<string, string> group))
            {
                return;
            }

            int index = Column<string>(group, "members").IndexOf(player.PlayFabId);
            if (index >= 0)
            {
                foreach (string key in Keys)
                {
                    JsonArray column = JsonWrapper.DeserializeObject<JsonArray>(group[key]);
                    if (index < column.Count)
                    {
                        column.RemoveAt(index);
                    }

                    group[key] = JsonWrapper.SerializeObject(column);
                }
            }

            if (groupId == "G_" + player.PlayFabId)
            {
                foreach (string member in Column<string>(group, "members"))
                {
                    PlayFabBackEnd.FindPlayer(member)?.ReadOnlyData.Remove(LastGroup);
                }

                PlayFabBackEnd.SharedGroups.Remove(groupId);
            }
        }

        private static List<T> Column<T>(Dictionary<string, string> group, string key)
        {
            return JsonWrapper.DeserializeObject<List<T>>(group[key]);
        }

        private static void Append(Dictionary<string, string> group, string key, object value)
        {
            JsonArray column = JsonWrapper.DeserializeObject<JsonArray>(group[key]);
            column.Add(value);
            group[key] = JsonWrapper.SerializeObject(column);
        }
    }
}
