/*
 * Group-lobby event payloads are defined here. Each struct's Serialize writes a flat
 * string-to-string dictionary tagged with a short "code" and turns it into JSON. All but
 * EmptyGroupChatEvent also have a constructor that rebuilds the struct from a received dictionary,
 * so the keys written by Serialize must match the keys read there, or the indexer throws
 * KeyNotFoundException. Arrays and nested objects are JSON-encoded into string values inside the
 * outer dictionary, so a receiver decodes them a second time. The GetLocal factories build
 * outgoing snapshots from the current match group and the local equipment.
 */
using System.Collections.Generic;
using PlayFab.Json;
using Core;
using Core.Extensions;

namespace MatchGameGroup.GroupEvents
{
    /// <summary>
    /// Invite cancellation carrying the sender's name and the group name.
    /// </summary>
    public struct CancelInviteEvent
    {
        public string FromName;
        public string GroupName;

        public CancelInviteEvent(string fromName, string groupName)
        {
            FromName = fromName;
            GroupName = groupName;
        }

        /// <summary>
        /// Reads "from" and "groupName"; the "code" entry is not checked here, so the caller must
        /// already have chosen this parser by its code.
        /// </summary>
        public CancelInviteEvent(Dictionary<string, string> dict)
        {
            FromName = dict["from"];
            GroupName = dict["groupName"];
        }

        public string Serialize()
        {
            // Code "CI" is the tag the receiving side matches on; the field keys here must stay in
            // step with the parsing constructor.
            var dict = new Dictionary<string, string>
            {
                ["code"] = "CI",
                ["from"] = FromName,
                ["groupName"] = GroupName,
            };
            return JsonWrapper.SerializeObject(dict);
        }
    }

    public struct ChangeMemberStatusRequestEvent
    {
        public string MemberId;
        public int    StatusId;

        /// <summary>
        /// Always describes the local player: MemberId is the local PlayFab id, and the status is
        /// stored as the enum's integer value.
        /// </summary>
        public ChangeMemberStatusRequestEvent(MatchGroupPlayer.MembersStatus myStatus)
        {
            StatusId = (int)myStatus;
            MemberId = SolleTia.BackEnd.PlayFabCtrl.PlayFabId;
        }

        public ChangeMemberStatusRequestEvent(Dictionary<string, string> dict)
        {
            MemberId = dict["from"];
            // int.Parse throws on a missing or non-numeric "status"; Serialize writes it with
            // int.ToString, which parses back.
            StatusId = int.Parse(dict["status"]);
        }

        public string Serialize()
        {
            var dict = new Dictionary<string, string>
            {
                ["code"] = "GS",
                ["from"] = MemberId,
                ["status"] = StatusId.ToString()
            };
            return JsonWrapper.SerializeObject(dict);
        }
    }

    public struct DenialInviteEvent
    {
        public string FromPlayFabId;

        /// <summary>
        /// The sender id travels under the key "fromID", not "from" as in some other events.
        /// </summary>
        public DenialInviteEvent(string fromPlayFabId)
        {
            FromPlayFabId = fromPlayFabId;
        }

        public DenialInviteEvent(Dictionary<string, string> dict)
        {
            FromPlayFabId = dict["fromID"];
        }

        public string Serialize()
        {
            var dict = new Dictionary<string, string>
            {
                ["code"] = "DI",
                ["fromID"] = FromPlayFabId,
            };
            return JsonWrapper.SerializeObject(dict);
        }
    }

    /// <summary>
    /// Carries only a caller-chosen code, so the receiver can tell these events apart by that code
    /// alone; there is no parsing constructor.
    /// </summary>
    public struct EmptyGroupChatEvent
    {
        public string Code;
        public EmptyGroupChatEvent(string code)
        {
            Code = code;
        }

        public string Serialize()
        {
            var dict = new Dictionary<string, string>
            {
                ["code"] = Code,
            };
            return JsonWrapper.SerializeObject(dict);
        }
    }

    /// <summary>
    /// Whole-group snapshot as parallel arrays: entry i of every array describes the same member.
    /// </summary>
    public struct GroupInfoEvent
    {
        public string FromPlayFabId;
        public string[] PlayerIds;
        public string[] Names;
        public int[] PlayersStatuses;
        public int[] PlayersTeams;
        public int[] PlayersRanks;
        public int[] PlayersLevels;

        public Equipment[] Equipments;


        public static GroupInfoEvent GetLocal()
        {
            // Every array is sized to the group's current player count, so index i matches
            // Group.Players[i].
            int count = Client.MatchGroupController.Group.Players.Count;
            var groupInfo = new GroupInfoEvent
            {
                FromPlayFabId = SolleTia.BackEnd.PlayFabCtrl.PlayFabId,
                PlayerIds = new string[count],
                Names = new string[count],
                PlayersStatuses = new int[count],
                PlayersTeams = new int[count],
                PlayersRanks = new int[count],
                PlayersLevels = new int[count],
                Equipments = new Equipment[count],
            };
            for (int i = 0; i < count; i++)
            {
                MatchGroupPlayer player = Client.MatchGroupController.Group.Players[i];
                groupInfo.PlayerIds[i] = player.PlayFabId;
                groupInfo.Names[i] = player.Name;
                groupInfo.PlayersStatuses[i] = (int) player.MemberStatus;
                groupInfo.PlayersTeams[i] = (int) player.TeamId;
                groupInfo.PlayersRanks[i] = player.Rank;
                groupInfo.PlayersLevels[i] = player.Level;

                // The local player's equipment is read from EquipmentManager, not from the group
                // record; other players fall back to a new Equipment when none is known.
                if (player.PlayFabId == SolleTia.BackEnd.PlayFabCtrl.PlayFabId)
                {
                    groupInfo.Equipments[i] = EquipmentManager.GetEquipment().Clone();
                }
                else
                {
                    groupInfo.Equipments[i] = player.Equipment?.Clone() ?? new Equipment();
                }
            }
            return groupInfo;
        }

        public GroupInfoEvent(Dictionary<string, string> dict)
        {
            FromPlayFabId = dict["fromID"];
            PlayerIds = JsonWrapper.DeserializeObject<string[]>(dict["playersIds"]);
            Names = JsonWrapper.DeserializeObject<string[]>(dict["names"]);
            PlayersStatuses = JsonWrapper.DeserializeObject<int[]>(dict["playersStatuses"]);
            PlayersTeams = JsonWrapper.DeserializeObject<int[]>(dict["playersTeams"]);
            PlayersRanks = JsonWrapper.DeserializeObject<int[]>(dict["playersRanks"]);
            PlayersLevels = JsonWrapper.DeserializeObject<int[]>(dict["playersLevels"]);
            // Length comes from PlayerIds; the equipment and gun arrays decoded below must have at
            // least that many entries, or the loop throws IndexOutOfRangeException.
            Equipments = new Equipment[PlayerIds.Length];

            string[] equipmentArray = JsonWrapper.DeserializeObject<string[]>(dict["playersEquipments"]);
            string[] specificGunArray = JsonWrapper.DeserializeObject<string[]>(dict["specificGuns"]);

            for (int i = 0; i < PlayerIds.Length; ++i)
            {
                // Each equipment entry is its own JSON string decoded to a JsonObject. The
                // specific gun travels in a separate array and is reattached by UpdateSpecificGun,
                // which leaves equipment unchanged for an empty string.
                Equipment playerEquipment = new Equipment(JsonWrapper.DeserializeObject<JsonObject>(equipmentArray[i]), true);
                NewPlayerEquipmentEvent.UpdateSpecificGun(playerEquipment, specificGunArray[i]);
                Equipments[i] = playerEquipment;
            }
        }

        public string Serialize()
        {
            string[] equipmentArray = new string[Equipments.Length];
            string[] specificGunArray = new string[Equipments.Length];

            for (int i = 0; i < Equipments.Length; ++i)
            {
                // Only the first specific gun is sent; an empty string stands for none, which is
                // what UpdateSpecificGun skips on the receiving side.
                specificGunArray[i] = Equipments[i].specificGuns.Length != 0 ? JsonWrapper.SerializeObject(Equipments[i].specificGuns[0].SerializeToDictionary()) : "";
                // This overwrites guns on the Equipments entry itself before serializing it, so
                // after Serialize the entries in this struct hold an empty gun list.
                Equipments[i].guns = new string[0];
                equipmentArray[i] = JsonWrapper.SerializeObject(Equipments[i].Serialize(true));
            }

            // Each array is JSON-encoded into a string first so the outer dictionary stays
            // string-to-string; the keys match those read by the dictionary constructor.
            var dict = new Dictionary<string, string>
            {
                ["code"] = "PU",
                ["fromID"] = FromPlayFabId,
                ["playersIds"] = JsonWrapper.SerializeObject(PlayerIds),
                ["names"] = JsonWrapper.SerializeObject(Names),
                ["playersStatuses"] = JsonWrapper.SerializeObject(PlayersStatuses),
                ["playersTeams"] = JsonWrapper.SerializeObject(PlayersTeams),
                ["playersRanks"] = JsonWrapper.SerializeObject(PlayersRanks),
                ["playersLevels"] = JsonWrapper.SerializeObject(PlayersLevels),
                ["specificGuns"] = JsonWrapper.SerializeObject(specificGunArray),
                ["playersEquipments"] = JsonWrapper.SerializeObject(equipmentArray)
            };
            return JsonWrapper.SerializeObject(dict);
        }
    }


    public struct InviteToGroupEvent
    {
        public string FromName;
        public Team   ExpectedTeam;
        public string FromPlayFabId;

        /// <summary>
        /// Sender name and id come from the local PlayFab session, so this constructor always
        /// describes an invite from the local player.
        /// </summary>
        public InviteToGroupEvent(Team expectedTeam)
        {
            ExpectedTeam = expectedTeam;
            FromName = SolleTia.BackEnd.PlayFabCtrl.UserName;
            FromPlayFabId = SolleTia.BackEnd.PlayFabCtrl.PlayFabId;
        }

        public InviteToGroupEvent(Dictionary<string, string> dict)
        {
            FromName = dict["from"];
            FromPlayFabId = dict["fromID"];
            // "teamId" holds the Team enum's integer as written by Serialize; int.Parse throws on
            // a missing or non-numeric value.
            ExpectedTeam = (Team)int.Parse(dict["teamId"]);
        }

        public string Serialize()
        {
            var dict = new Dictionary<string, string>
            {
                ["code"] = "I",
                ["from"] = FromName,
                ["fromID"] = FromPlayFabId,
                ["teamId"] = $"{(int) ExpectedTeam}"
            };
            return JsonWrapper.SerializeObject(dict);
        }
    }

    public struct KickEvent
    {
        /// <summary>
        /// PlayFab id of the player issuing the kick, sent under "fromID".
        /// </summary>
        public string WhoKickPlayfabId;

        public KickEvent(string whoKickPlayfabId)
        {
            WhoKickPlayfabId = whoKickPlayfabId;
        }

        public KickEvent(Dictionary<string, string> dict)
        {
            WhoKickPlayfabId = dict["fromID"];
        }

        public string Serialize()
        {
            var dict = new Dictionary<string, string>
            {
                ["code"] = "CK",
                ["fromID"] = WhoKickPlayfabId
            };
            return JsonWrapper.SerializeObject(dict);
        }
    }

    public struct MatchMakingStatusEvent
    {
        public string              FromPlayFabId;
        public bool                Start;
        public Core.Matchmaking.MatchType? MatchType;

        public MatchMakingStatusEvent(string fromPlayFabId, bool start, Core.Matchmaking.MatchType? matchType)
        {
            FromPlayFabId = fromPlayFabId;
            Start = start;
            MatchType = matchType;
        }

        public MatchMakingStatusEvent(Dictionary<string, string> dict)
        {
            FromPlayFabId = dict["from"];
            // bool.Parse accepts the "True"/"False" text written by bool.ToString in Serialize.
            Start = bool.Parse(dict["status"]);
            MatchType = null;
            // The "match" key is optional; when it is absent MatchType stays null.
            if (dict.ContainsKey("match"))
            {
                // Enum.Parse takes the enum name written by MatchType.ToString; an unknown name
                // throws ArgumentException.
                MatchType = (Core.Matchmaking.MatchType)System.Enum.Parse(typeof(Core.Matchmaking.MatchType), dict["match"]);
            }
        }

        public string Serialize()
        {
            Core.Debug.LogGroup("Send start/stop matchmaking ");
    
            var dict = new Dictionary<string, string>()
            {
                ["code"] = "MS",
                ["from"] = FromPlayFabId,
                ["status"] = Start.ToString(),
            };
            
            // The "match" key is only written when a match type is set, which the parsing
            // constructor treats as optional.
            if (MatchType != null)
            {
                dict["match"] = MatchType.ToString();
            }

            return JsonWrapper.SerializeObject(dict);
        }
    }

    /// <summary>
    /// Data for one group member, as opposed to the whole-group GroupInfoEvent.
    /// </summary>
    public struct NewPlayerEquipmentEvent
    {
        public Equipment Equipment;
        public string PlayFabId;
        public string Name;
        public int Status;
        public Team Team;

        public int Rank;
        public int Level;

        /// <summary>
        /// Replaces equipment.specificGuns with a one-element array holding the decoded gun; a null
        /// or empty string leaves the equipment untouched.
        /// </summary>
        public static void UpdateSpecificGun(Equipment equipment, string specificGunString)
        {
            if (string.IsNullOrEmpty(specificGunString)) { return; }

            SolleTia.BackEnd.Inventory.PlayFabGunData gunData = JsonWrapper.DeserializeObject<Dictionary<string, string>>(specificGunString).DeserializeFromDictionary();
            equipment.specificGuns = new [] { gunData };
        }

        public static NewPlayerEquipmentEvent GetLocal()
        {
            // The local player must be present in the match group, because its status, team, rank
            // and level are read from that record below.
            MatchGroupPlayer player = Client.MatchGroupController.GetPlayer(SolleTia.BackEnd.PlayFabCtrl.PlayFabId);

            return new NewPlayerEquipmentEvent
            {
                PlayFabId = SolleTia.BackEnd.PlayFabCtrl.PlayFabId,
                Name = SolleTia.BackEnd.PlayFabCtrl.UserName,
                Equipment = EquipmentManager.GetEquipment().Clone(),
                Status = (int)player.MemberStatus,
                Team = player.TeamId,
                Rank = player.Rank,
                Level = player.Level
            };

        }
        
        public NewPlayerEquipmentEvent(Dictionary<string, string> dict)
        {
            Equipment equipment = new Equipment(JsonWrapper.DeserializeObject<JsonObject>(dict["equipment"]), true);
            // "specificGun" must be present even when empty; Serialize always writes it, using ""
            // when there is no gun.
            UpdateSpecificGun(equipment, dict["specificGun"]);

            Equipment = equipment;
            PlayFabId = dict["fromID"];
            Name = dict["from"];
            // These numbers were written with JsonWrapper.SerializeObject of an int, which yields
            // plain digits that int.Parse reads back.
            Status = int.Parse(dict["readyStatus"]);
            Team = (Team)int.Parse(dict["teamId"]);
            Rank = int.Parse(dict["rank"]);
            Level = int.Parse(dict["level"]);
        }

        public string Serialize()
        {
            // Numeric fields go through JsonWrapper.SerializeObject instead of ToString; for ints
            // both give the same digits, read back by int.Parse.
            var dict = new Dictionary<string, string>
            {
                ["code"] = "PE",
                ["from"] = Name,
                ["fromID"] = PlayFabId,
                ["readyStatus"] = JsonWrapper.SerializeObject(Status),
                ["teamId"] = JsonWrapper.SerializeObject((int)Team),
                ["rank"] = JsonWrapper.SerializeObject(Rank),
                ["level"] = JsonWrapper.SerializeObject(Level)
            };
            
            string specificGunData = "";
            // Only the first specific gun is sent, matching the one-element array rebuilt by
            // UpdateSpecificGun.
            if(Equipment.specificGuns.Length != 0){
                specificGunData = JsonWrapper.SerializeObject(Equipment.specificGuns[0].SerializeToDictionary());
            }
            dict["specificGun"] = specificGunData;
            
            // Guns are cleared on Equipment before it is serialized, so the payload carries no gun
            // list and only the specific gun travels separately.
            Equipment.guns = new string[0];
            dict["equipment"] = JsonWrapper.SerializeObject(Equipment.Serialize(true));
            
            return JsonWrapper.SerializeObject(dict);
        }
    }

    public struct ServerInfoEvent
    {
        public string Host;
        public int    Port;


        /// <summary>
        /// A null info gives Host "" and Port 0.
        /// </summary>
        public ServerInfoEvent(Core.Matchmake.ServerInfo? info)
        {
            Host = info?.Host ?? "";
            Port = info?.Port ?? 0;
        }

        public ServerInfoEvent(Dictionary<string, string> dict)
        {
            Host = dict["Host"];
            // int.Parse throws if "Port" is missing or not a number; Serialize writes it with
            // int.ToString.
            Port = int.Parse(dict["Port"]);
        }

        public string Serialize()
        {
            var dict = new Dictionary<string, string>
            {
                ["code"] = "SI",
                ["Host"] = Host,
                ["Port"] = Port.ToString()
            };
            return JsonWrapper.SerializeObject(dict);
        }

        /// <summary>
        /// An empty or null Host maps back to null, so a null info passed to the constructor comes
        /// out as null again here.
        /// </summary>
        public Core.Matchmake.ServerInfo? GetAsServerInfo()
        {
            if (string.IsNullOrEmpty(Host))
            {
                return null;
            }

            return new Core.Matchmake.ServerInfo
            {
                Host = Host,
                Port = Port
            };
        }
    }
}
