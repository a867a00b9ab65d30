/*
 * Builds and parses the message the client sends a game server to identify itself. It holds the
 * PlayFab id and session ticket, the party, the expected match, and auth data for the empty and
 * current lobbies. Serialize and Deserialize must keep the same field order, and each nested type
 * writes and reads its own part with a matching layout. PartyData sends members by id and team
 * plus the master's index. AuthData sends a presence flag before its fields so that null survives
 * the trip.
 */
using Core.Matchmaking;
using Core.PlayFab;
using static Core.Client;
using Network;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine.Networking;

namespace Core.Network.UnityNetworkMessages
{
    public class UserDataMessage : MessageBase
    {
        //Authentication
        public string PlayFabId;
        public string AuthTicket;

        public PartyData Party;

        public ClientExpectedMatchData ExpectedMatchData;
        public AuthData EmptyLobbyAuthData;
        public AuthData CurrentLobbyAuthData;

        /// <summary>
        /// Field order here is the wire format: Deserialize reads the same six parts in the same
        /// sequence, so a change must be made in both.
        /// </summary>
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(PlayFabId);
            writer.Write(AuthTicket);
            Party.Serialize(writer);
            ExpectedMatchData.Serialize(writer);
            AuthData.Serialize(writer, EmptyLobbyAuthData);
            AuthData.Serialize(writer, CurrentLobbyAuthData);
        }

        public override void Deserialize(NetworkReader reader)
        {
            PlayFabId = reader.ReadString();
            AuthTicket = reader.ReadString();
            Party = new PartyData(reader);
            ExpectedMatchData = ClientExpectedMatchData.Deserialize(reader);
            EmptyLobbyAuthData = AuthData.Deserialize(reader);
            CurrentLobbyAuthData = AuthData.Deserialize(reader);
        }

        public string GetDebugString()
        {
            // The ticket itself never reaches the log, only whether it is empty.
            var authTicketInfo = string.IsNullOrEmpty(AuthTicket) ? "<empty>" : "<hidden>";
            return $"PlayFabId: {PlayFabId} AuthTicket: {authTicketInfo} EmptyLobbyAuthData.LobbyId: {EmptyLobbyAuthData?.LobbyId} CurrentLobbyAuthData.LobbyId: {CurrentLobbyAuthData?.LobbyId} Party: {Party.GetDebugString()}";
        }

        public struct PartyData
        {
            public PartyMember[] Members;
            public PartyMember Master;
            
            /// <summary>
            /// A solo player gets a one-member party in Team0 with themselves as master. In a group
            /// every player becomes a member with its TeamId, and the one whose id equals the group
            /// owner's is also copied into Master.
            /// </summary>
            public static PartyData GetLocal()
            {
                PartyData result = new PartyData();

                if (!MatchGroupController.IsInGroup)
                {
                    result = new PartyData(PlayFabCtrl.PlayFabId);
                }
                else
                {
                    result.Members = new PartyMember[MatchGroupController.Group.Players.Count];
                    for (var i = 0; i < MatchGroupController.Group.Players.Count; i++)
                    {
                        var playerData = MatchGroupController.Group.Players[i];
                        result.Members[i] = new PartyMember()
                        {
                            PlayFabId = playerData.PlayFabId,
                            Team = playerData.TeamId,
                            IsMaster = MatchGroupController.Group.OwnerPlayFabId == playerData.PlayFabId
                        };

                        if (result.Members[i].IsMaster)
                        {
                            result.Master = result.Members[i];
                        }
                    }
                }

                return result;

            }
            
            /// <summary>
            /// False when Members is null, so a null list is not treated as solo.
            /// </summary>
            public bool IsSoloUserParty => Members != null && Members.Length <= 1;

            /// <summary>
            /// True for solo parties; otherwise every member's team is compared with the first
            /// member's, so teams 0, 0, 1 give false.
            /// </summary>
            public bool AllMembersFromOneParty
            {
                get
                {
                    if (IsSoloUserParty)
                        return true;

                    var referenceMemberTeam = Members[0].Team;
                    foreach (var member in Members)
                    {
                        if (member.Team != referenceMemberTeam)
                            return false;
                    }
                    return true;
                }
            }

            public PartyData(string playFabId)
            {
                var member = new PartyMember()
                {
                    PlayFabId = playFabId,
                    Team = Core.Team.Team0,
                    IsMaster = true
                };
                Members = new[]{member};
                Master = member;
            }
            
            /// <summary>
            /// IsMaster is not sent but rebuilt from masterIndex. With masterIndex 1 and members A,
            /// B, member B is marked master and copied into Master. An index outside the array
            /// leaves no master and Master at its default.
            /// </summary>
            public PartyData(NetworkReader reader)
            {
                var masterIndex = reader.ReadInt32();
                int arrayLength = reader.ReadInt32();
                // Negative counts and counts above the bytes left are rejected before the array is
                // allocated.
                if (arrayLength < 0 || arrayLength > (long)reader.Length - reader.Position)
                    throw new System.IndexOutOfRangeException($"PartyData: invalid members count {arrayLength}");
                Members = new PartyMember[arrayLength];
                Master = new PartyMember();
                for (int i = 0; i < arrayLength; i++)
                {
                    Members[i].PlayFabId = reader.ReadString();
                    Members[i].Team = (Core.Team)reader.ReadByte();
                    Members[i].IsMaster = masterIndex == i;
                    if(Members[i].IsMaster)
                        Master = Members[i];
                }
            }
            
            /// <summary>
            /// Writes masterIndex, the member count, then each member's id and its team as a byte.
            /// If no member is flagged master the index stays 0, so the reader makes the first
            /// member master.
            /// </summary>
            public void Serialize(NetworkWriter writer)
            {
                var masterIndex = 0;
                for (var i = 0; i < Members.Length; i++)
                {
                    if (Members[i].IsMaster)
                    {
                        masterIndex = i;
                        break;
                    }
                }
                writer.Write(masterIndex);
                writer.Write(Members.Length);
                for (int i = 0; i < Members.Length; i++)
                {
                    writer.Write(Members[i].PlayFabId);
                    writer.Write((byte)Members[i].Team);
                }
            }

            /// <summary>
            /// Teams are expected only in real groups, so a party of one or none gives NotSetted. A
            /// null list or an id not in the party also gives NotSetted, with an error logged.
            /// </summary>
            public Core.Team GetExpectedTeamFor(string playFabId)
            {
                if (Members == null)
                {
                    Debug.LogError("Its strange PartyData has null list of members!");
                    return Core.Team.NotSetted;
                }

                if (Members.Length <= 1)
                    return Core.Team.NotSetted;

                foreach (var member in Members)
                {
                    if (member.PlayFabId == playFabId)
                        return member.Team;
                }
                
                Debug.LogError("Can't find user in this party! return Team.NotSetted");
                return Core.Team.NotSetted;
            }

            public string GetDebugString()
            {
                var result = "[Party Members: ";
                for (int i = 0; i < Members.Length; i++)
                {
                    result += $"({Members[i].PlayFabId},{Members[i].Team})";
                }
                result += " ]";
                return result;
            }

            public struct PartyMember
            {
                public string PlayFabId;
                public Core.Team Team;
                public bool IsMaster;
            }
        }

        /// <summary>
        /// Lobby id, matchmaking ticket and game mode of one lobby; IsEqualData needs all three to
        /// match and treats a null other as unequal.
        /// </summary>
        public class AuthData
        {
            public string LobbyId;
            public string MatchMakedTicket;
            public PlayFabGameMode GameMode;

            public bool IsEqualData(AuthData other)
            {
                if (other == null)
                    return false;

                return LobbyId == other.LobbyId &&
                       MatchMakedTicket == other.MatchMakedTicket &&
                       GameMode == other.GameMode;
            }
            
            /// <summary>
            /// A leading boolean marks presence, and Deserialize returns null when it reads false.
            /// </summary>
            public static void Serialize(NetworkWriter writer, AuthData data)
            {
                writer.Write(data != null);
                if (data != null)
                {
                    writer.Write(data.LobbyId);
                    writer.Write(data.MatchMakedTicket);
                    writer.Write((int) data.GameMode);
                }
            }

            public static AuthData Deserialize(NetworkReader reader)
            {
                AuthData result = null;
                if (reader.ReadBoolean())
                {
                    result = new AuthData();
                    result.LobbyId = reader.ReadString();
                    result.MatchMakedTicket = reader.ReadString();
                    result.GameMode = (PlayFabGameMode) reader.ReadInt32();
                }
                return result;
            }
        }
    }
}
