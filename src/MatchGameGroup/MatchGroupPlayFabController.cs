/*
 * The match group is driven through PlayFab here. Kick, enter, create, leave and status changes
 * call Cloud Script functions, and GetGroupInfo reads the shared group data back into
 * Client.MatchGroupController.Group. Most failures, whether a PlayFab error or an exception inside
 * a success handler, fall back to CreateGroup, whose success calls GetGroupInfo on the group named
 * after the local player, so those errors end in a fresh group of the player's own and a reload.
 * Listeners learn of changes through the four events, raised from inside the PlayFab callbacks.
 */
using System;
using System.Collections.Generic;
using Core;
using MatchGameGroup.GroupEvents;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace MatchGameGroup
{
	public class MatchGroupPlayFabController
	{
		#region private
		/// <summary>
		/// Keys in the shared group data read by GetGroupInfo; each value is a JSON array indexed
		/// by member.
		/// </summary>
		private const string MEMBERS_DATA_KEY = "members";

		private const string MEMBERS_STATUS_DATA_KEY = "membersStatus";

		private const string TEAM_IDS_DATA_KEY = "teamIds";

		private const string PLAYERS_RANKS_DATA_KEY = "ranks";

		private const string PLAYERS_LEVELS_DATA_KEY = "playersLevels";
		#endregion

		public event Action OnPlayerEnterInGroup;

		public event Action	OnPlayerLeaveGroup;

		public event Action<string>	OnKickPlayerFromGroup;

		public event Action OnNewGroupInfo;

		public void KickPlayerFromGroup(string playFabId)
		{
			ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
			{
				FunctionName = "kickFromGroup",
				FunctionParameter = new
				{
					playFabId
				}
			};

			Action<ExecuteCloudScriptResult> onSuccess = delegate(ExecuteCloudScriptResult result)
			{
				try
				{
				    // Raises the kick event first, then reloads the current group so the roster
				    // reflects the removal.
				    OnKickPlayerFromGroup?.Invoke(playFabId);
                    GetGroupInfo(Client.MatchGroupController.Group.Name);
				}
				catch (Exception ex)
				{
					Core.Debug.LogErrorGroup("Error" + ex.Message);
					this.CreateGroup();
				}
			};
			Action<PlayFabError> onError = delegate(PlayFabError error)
			{
                Core.Debug.LogErrorGroup("Error" + error.ErrorMessage);
                this.CreateGroup();
			};
			PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError, null, null);
		}

		public void EnterInGroup(string groupId, Team team, string ownerName)
		{
			// Team0 becomes 0 and every other team becomes 1 for the cloud function.
			int teamInt = team == Team.Team0 ? 0 : 1;
			ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
			{
				FunctionName = "enterGroup",
				FunctionParameter = new
				{
					groupId,
					teamToJoin=teamInt,
				}
			};
			
			Action<ExecuteCloudScriptResult> onSuccess = delegate(ExecuteCloudScriptResult result)
			{
				try
				{
				    // The group chat channel is named after the owner's PlayFab id, taken from the
				    // local Group when the call succeeds.
				    PhotonChatCtrl.GroupChatChanel.chanelName = Client.MatchGroupController.Group.OwnerPlayFabId;
				    PhotonChatCtrl.GroupChatChanel.ConnectChanel();

				    OnPlayerEnterInGroup?.Invoke();
				}
				catch (Exception ex)
				{
				    Core.Debug.LogErrorGroup("Error" + ex.Message);
                    this.CreateGroup();
				}
			};
			Action<PlayFabError> onError = delegate(PlayFabError error)
			{
				Core.Debug.LogErrorGroup("Error" + error.ErrorMessage);
				this.CreateGroup();
			};
			
			PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError, null, null);
		}

		public void CreateGroup()
		{
			ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
			{
				FunctionName = "createGroup"
			};
			
			Action<ExecuteCloudScriptResult> onSuccess = delegate(ExecuteCloudScriptResult a)
			{
				try
				{
                    // The group id is derived from the local PlayFab id, so the player's own group
                    // is the one loaded.
                    GetGroupInfo(MatchGroup.ChangeOwnerIdToGroupName(PlayFabCtrl.PlayFabId));
				}
				catch (Exception ex)
				{
                    Core.Debug.LogErrorGroup("Error" + ex.Message);
				}
			};
			Action<PlayFabError> onError = delegate(PlayFabError error)
			{
                Core.Debug.LogErrorGroup($"Error" + error.ErrorMessage);
			};
            PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError, null, null);
		}

		public void GetGroupInfo(string groupId)
		{
			GetSharedGroupDataRequest request = new GetSharedGroupDataRequest
			{
				SharedGroupId = groupId
			};
			Action<GetSharedGroupDataResult> onSuccess = delegate(GetSharedGroupDataResult result)
			{
				try
				{
					// The name is set before any parsing, so it stays set even when parsing fails
					// and CreateGroup runs.
					Client.MatchGroupController.Group.ChangeGroupName(groupId);
					Dictionary<string, SharedGroupDataRecord> data = result.Data;
					string[] currentPlayersInGroup = DeserializeSharedJson<string[]>(MEMBERS_DATA_KEY, data, null);
					int[] statuses = DeserializeSharedJson<int[]>(MEMBERS_STATUS_DATA_KEY, data, null);
					int[] teamIds = DeserializeSharedJson<int[]>(TEAM_IDS_DATA_KEY, data, null);
					// A missing ranks key gives an empty array, while the other keys give null.
					int[] ranks = DeserializeSharedJson(PLAYERS_RANKS_DATA_KEY, data, new int[0]);
					int[] levels = DeserializeSharedJson<int[]>(PLAYERS_LEVELS_DATA_KEY, data, null);
					// Missing or short levels are replaced by zeros sized to ranks; for example 3
					// ranks and 2 levels become [0, 0, 0].
					if (levels == null || levels.Length < ranks.Length)
					{
						levels = new int[ranks.Length];
						for (int i = 0; i < ranks.Length; i++)
						{
							levels[i] = 0;
						}
					}
					// Members and statuses must both exist and have the same length; otherwise a
					// new group is created instead of pushing members.
					if (currentPlayersInGroup == null || statuses == null || currentPlayersInGroup.Length != statuses.Length)
					{
						CreateGroup();
					}
					else
					{
						// Local members absent from the fetched list are dropped before the
						// fetched ones are pushed.
						Client.MatchGroupController.RemoveUnnecessaryMembers(currentPlayersInGroup);
						for (int j = 0; j < currentPlayersInGroup.Length; j++)
						{
							// Stored team 0 becomes (Team)1 and any other value (Team)2. teamIds,
							// ranks and levels are indexed by j, so if any is shorter than the
							// member list an exception reaches the catch and CreateGroup runs.
							Team tid = (Team)((teamIds[j] == 0) ? 1 : 2);
							// The name is passed as empty and the equipment as null here; only
							// ids, status, team, rank and level come from the shared data.
							Client.MatchGroupController.Group.PushPlayer(currentPlayersInGroup[j], "", null, statuses[j], tid, ranks[j],levels[j]);
						}
					}

                    // Raised on both branches, including after CreateGroup has been started.
                    OnNewGroupInfo?.Invoke();
				}
				catch (Exception exception)
				{
					Core.Debug.LogErrorGroup(exception);
					CreateGroup();
				}
			};
			Action<PlayFabError> onError = delegate(PlayFabError error)
			{
				Core.Debug.LogErrorGroup(error);
				CreateGroup();
			};
			PlayFabClientAPI.GetSharedGroupData(request, onSuccess, onError, null, null);
		}
		
		public void LeaveGroup()
		{
			var request = new ExecuteCloudScriptRequest
			{
				FunctionName = "leaveGroup",
				FunctionParameter = new { toDeleteGroup = false, groupId = "", matchmaking = true }
			};

			// Leaving ends in a new group of the player's own whether the call succeeds or fails,
			// with the leave event raised before CreateGroup.
			Action<ExecuteCloudScriptResult> onSuccess = delegate(ExecuteCloudScriptResult result)
			{
				try
				{
                    OnPlayerLeaveGroup?.Invoke();
                    CreateGroup();
				}
				catch (Exception ex)
				{
				    Core.Debug.LogErrorGroup("leaveGroup Error: " + ex);
				}
			};
			Action<PlayFabError> onError = delegate(PlayFabError error)
			{
				Core.Debug.LogErrorGroup("leaveGroup playfab Error: " + error.GenerateErrorReport());
				OnPlayerLeaveGroup?.Invoke();
				CreateGroup();
			};
			PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError, null, null);
		}

		public void ChangeGroupUserStatus(ChangeMemberStatusRequestEvent requestEvent,
										Action<bool> changeStatusCallBack)
		{
			var request = new ExecuteCloudScriptRequest
			{
				FunctionName = "changeGroupUserStatus",
				FunctionParameter = new
				{
					requestEvent.MemberId,
					requestEvent.StatusId
				}
			};

			Action<ExecuteCloudScriptResult> onSuccess = delegate(ExecuteCloudScriptResult result)
			{
				try
				{
					// If the result is not a JsonObject, jsonResult is null, the indexer throws,
					// and the catch reports false.
					JsonObject jsonResult = result.FunctionResult as JsonObject;
					
					// statusCode 0 means success; the playerStatus returned by the server, not the
					// requested one, is applied.
					if (int.Parse(jsonResult["statusCode"].ToString()) == 0)
					{
						var player = Client.MatchGroupController.GetPlayer(requestEvent.MemberId);
						// When the member is not in the local group, neither true nor false is
						// reported to the callback.
						if (player != null)
						{
							player.ChangeMemberStatus(int.Parse(jsonResult["playerStatus"].ToString()));
							changeStatusCallBack?.Invoke(true);
						}
					}
					else
					{
						Core.Debug.LogErrorGroup("ChangeGroupUserStatus wrong statusCode!");
						changeStatusCallBack?.Invoke(false);
					}
				}
				catch (Exception ex)
				{
					Core.Debug.LogErrorGroup("ChangeGroupUserStatus Error: " + ex);
					changeStatusCallBack?.Invoke(false);
				}
			};
			Action<PlayFabError> onError = delegate(PlayFabError error)
			{
				Core.Debug.LogErrorGroup("Error" + error.ErrorMessage);
				changeStatusCallBack?.Invoke(false);
			};
			PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError, null, null);
		}
		
		/// <summary>
		/// Returns the fallback only when the key is missing; a present key is always decoded.
		/// </summary>
		private T DeserializeSharedJson<T>(string key, Dictionary<string, SharedGroupDataRecord> data, T result)
		{
			if (!data.ContainsKey(key))
			{
				return result;
			}
			T result2 = JsonWrapper.DeserializeObject<T>(data[key].Value);
			return result2;
		}
	}
}
