/*
 * Keeps a match group's roster in two lists, players who have joined and players still expected.
 * PushPlayer adds or refreshes a joined player, moving them out of the expected list if they are
 * there, and flags a visual refresh when their gear changes. The expected-list methods add, remove
 * and clear entries. Static events fire after these calls, so subscribers hear from every group
 * instance. IsAllInMatchGroup reports readiness, and two static helpers convert between group
 * names and owner ids by adding or stripping a two-character prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;

namespace MatchGameGroup
{
    [Serializable]
    public class MatchGroup
    {
        /// <summary>
        /// Static, so one subscription receives notices from all MatchGroup instances, with no hint
        /// of which group changed.
        /// </summary>
        public static event Action OnPlayersListChanged;
        public static event Action OnExpectedPlayersListChanged;

        const string GROUP_PREFIX = "G";

        public string Name { get; private set; }
        public string OwnerPlayFabId { get; private set; }
        public List<MatchGroupPlayer> Players { get; } = new List<MatchGroupPlayer>();

        public List<MatchGroupPlayer> ExpectedPlayers { get; } = new List<MatchGroupPlayer>();

        public MatchGroup()
        {
            this.Name = "";
            this.OwnerPlayFabId = "";
        }

        public void RemovePlayer(MatchGroupPlayer player)
        {
            // The event fires even when the player was not in the list.
            Players.Remove(player);
            OnPlayersListChanged?.Invoke();
        }

        public void ChangeGroupName(string groupName)
        {
            Name = groupName;
            // The owner id is derived from the name, so "G_abc" gives "abc".
            OwnerPlayFabId = ChangeGroupNameToOwnerId(groupName);
        }

        public void PushPlayer(string playFabId, string playerName, Equipment playerEquipment, int memberStatus, Team teamId, int rank, int level)
        {
            MatchGroupPlayer player = Players.FirstOrDefault(p => p.PlayFabId == playFabId);
            if (player != null)
            {
                // Only the first gun's InstanceId and the first clothes entry are compared. A
                // different clothes count also counts as a change. The flag is only ever set here,
                // never cleared.
                if (player.Equipment != null && playerEquipment != null)
                {
                    if (player.Equipment.specificGuns.Length > 0 && playerEquipment.specificGuns.Length > 0)
                    {
                        if (player.Equipment.specificGuns[0].InstanceId != playerEquipment.specificGuns[0].InstanceId)
                        {
                            player.IsNeedUpdateVisual = true;
                        }
                    }
                    if (player.Equipment.clothes.Length != playerEquipment.clothes.Length
                        || (player.Equipment.clothes.Length > 0 && player.Equipment.clothes[0] != playerEquipment.clothes[0]))
                    {
                        player.IsNeedUpdateVisual = true;
                    }
                }

                player.UpdatePlayerInfo(playerEquipment, playerName, memberStatus, teamId, rank, level);
            }
            else
            {
                // An expected player is updated in place and moved to Players, so one id does not
                // sit in both lists.
                player = ExpectedPlayers.FirstOrDefault(p => p.PlayFabId == playFabId);
                if (player != null)
                {
                    player.UpdatePlayerInfo(playerEquipment, playerName, memberStatus, teamId, rank, level);
                    ExpectedPlayers.Remove(player);
                    Players.Add(player);
                }
                else
                {
                    Players.Add(new MatchGroupPlayer(playFabId, playerEquipment, playerName, memberStatus, teamId, level));
                }
            }
            OnPlayersListChanged?.Invoke();
        }

        public bool IsAllInMatchGroup()
        {
            if (ExpectedPlayers.Count > 0) return false;
            
            foreach (MatchGroupPlayer player in Players)
            {
                // A single unloaded player blocks readiness, as does any pending expected player
                // checked above.
                if (!player.IsFullyLoaded) return false;
                
                // The local player, matched against PlayFabCtrl.PlayFabId, is exempt from the
                // online check.
                if (player.PlayFabId != SolleTia.BackEnd.PlayFabCtrl.PlayFabId && !player.IsOnline) return false;
            }

            return true;
        }

        public static string ChangeOwnerIdToGroupName(string ownerId)
        {
            return GROUP_PREFIX + "_" + ownerId;
        }
        /// <summary>
        /// Drops the first two characters whatever they are, reversing ChangeOwnerIdToGroupName:
        /// "abc" becomes "G_abc" and back to "abc". Names of two characters or fewer, such as "G_",
        /// come back unchanged.
        /// </summary>
        public static string ChangeGroupNameToOwnerId(string groupName)
        {
            if (groupName.Length > 2) 
                return groupName.Substring(2);
            else 
                return groupName;
        }

        public void AddExpectedPlayer(string playFabId, string playerName, Team teamId, int level)
        {
            // A duplicate id is ignored, but the event below still fires.
            if(ExpectedPlayers.Count(player => player.PlayFabId == playFabId) == 0)
            {
                // Expected entries start with null equipment and member status 0 until PushPlayer
                // fills them in.
                ExpectedPlayers.Add(new MatchGroupPlayer(playFabId, null, playerName, 0, teamId, level));
            }
            OnExpectedPlayersListChanged?.Invoke();
        }
        public void RemoveExpectedPlayer(string playFabId)
        {
            MatchGroupPlayer player = ExpectedPlayers.FirstOrDefault(p => p.PlayFabId == playFabId);
            if(player != null)
            {
                ExpectedPlayers.Remove(player);
            }
            // Fires whether or not a matching entry was found.
            OnExpectedPlayersListChanged?.Invoke();
        }

        public bool HasExpectedPlayer(string playFabId)
        {
            return ExpectedPlayers.Count(player => player.PlayFabId == playFabId) > 0; 
        }

        public bool HasAnyExpectedPlayer()
        {
            return ExpectedPlayers.Count > 0;
        }

        public void ClearExpectedPlayers()
        {
            ExpectedPlayers.Clear();
            OnExpectedPlayersListChanged?.Invoke();
        }
    }
}
