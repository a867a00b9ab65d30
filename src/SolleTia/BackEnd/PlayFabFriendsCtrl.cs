/*
 * Keeps a cache for the current session of the player's friends, incoming requests, the names this
 * player sent requests to and the muted names, and empties all four on log-out. UpdateFriendList
 * rebuilds the friend and request lists from the back end's list by tag, and drops sent-request
 * names once they appear among the friends. Friend actions run a cloud script through
 * CallFriendsScript, which on success reads the list again before calling back, so callers see
 * updated lists in their callback. Name lookups ignore case, while sentInvites and mutedPlayers
 * hold lower-cased names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityHelpers;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// The player's friends, friend requests and muted players. Friends come from the back end's
    /// friend list, tagged by the server: "requester" on a request this player sent, "requestee"
    /// on one sent to them; others are friends. Requests, removals and reports go through cloud
    /// script; the muted players' names are kept in user data ("MutedPlayers").
    /// </summary>
    public static class PlayFabFriendsCtrl
    {
        /// <summary>
        /// Sent to the report script as its name through ToString, so renaming a member changes
        /// what the server receives.
        /// </summary>
        public enum ReportType
        {
            Chat,
            Battle,
            ChatReport,
            IngameReport,
            PersonalReport
        }

        public enum FriendListEntryType
        {
            Friend,
            Invite,
            Request
        }

        /// <summary>
        /// UpdateFriendList splits the list by these tags: entries tagged requestee become invites,
        /// entries with neither tag become friends, and entries tagged requester go into neither
        /// list.
        /// </summary>
        public const string TAG_REQUESTER = "requester";
        public const string TAG_REQUESTEE = "requestee";
        public const string MUTED_PLAYERS_KEY = "MutedPlayers";

        /// <summary>Confirmed friends.</summary>
        public static List<FriendInfo> friendList = new List<FriendInfo>();

        /// <summary>Requests that other players sent to this one.</summary>
        private static List<FriendInfo> invites = new List<FriendInfo>();

        /// <summary>Players this one sent a request to, by name.</summary>
        private static readonly HashSet<string> sentInvites = new HashSet<string>();

        /// <summary>
        /// Lower-cased names. UpdateFriendList replaces this list from stored user data, and
        /// MutePlayerWithName writes it back.
        /// </summary>
        private static List<string> mutedPlayers = new List<string>();

        /// <summary>
        /// The log-out handler is hooked when the class is first used, so a log-out before any use
        /// leaves nothing to clear.
        /// </summary>
        static PlayFabFriendsCtrl()
        {
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        private static void OnLogOut()
        {
            // New lists are assigned instead of being cleared. sentInvites is readonly, so it is
            // emptied in place.
            friendList = new List<FriendInfo>();
            invites = new List<FriendInfo>();
            sentInvites.Clear();
            mutedPlayers = new List<string>();
        }

        private static bool HasTag(FriendInfo friend, string tag)
        {
            return friend.Tags != null && friend.Tags.Contains(tag);
        }

        private static bool SameName(FriendInfo friend, string userName)
        {
            return !string.IsNullOrEmpty(userName) && string.Equals(friend.GetFriendName(), userName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads the friend list and the muted players again; with updateChatFriends the friends
        /// are also followed in the chat, for their online status.
        /// </summary>
        public static void UpdateFriendList(bool updateChatFriends, Action<bool> callBack)
        {
            var userData = PlayFabBasicLoader.Instance?.userDataDictionary;
            // The muted names come from user data the loader already holds, not from a request; if
            // the key is missing or empty, the current list is kept.
            if (userData != null && userData.TryGetValue(MUTED_PLAYERS_KEY, out var muted) && !string.IsNullOrEmpty(muted.Value))
                mutedPlayers = JsonWrapper.DeserializeObject<List<string>>(muted.Value);

            PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest(), result =>
            {
                var friends = result.Friends ?? new List<FriendInfo>();
                // Example: entries A (requestee), B (requester) and C (no tags) give invites [A]
                // and friendList [C]; B is in neither list.
                invites = friends.Where(friend => HasTag(friend, TAG_REQUESTEE)).ToList();
                friendList = friends.Where(friend => !HasTag(friend, TAG_REQUESTEE) && !HasTag(friend, TAG_REQUESTER)).ToList();
                // A sent name that now matches a friend means the request was accepted, so it is
                // dropped; names still pending stay.
                sentInvites.RemoveWhere(name => friendList.Any(friend => SameName(friend, name)));

                // The chat follows friends by PlayFab id, and the call is skipped when there are
                // no friends.
                if (updateChatFriends && friendList.Count > 0)
                    PhotonChatCtrl.AddFriend(friendList.Select(friend => friend.FriendPlayFabId).ToArray());

                // Listeners hear of the change before the caller's callback, on every successful
                // read.
                PhotonChatCtrl.onFriendsChange?.Invoke();
                callBack?.Invoke(true);
            }, error =>
            {
                // On failure both lists keep their earlier contents.
                PlayFabErrorCtrl.onError(error);
                callBack?.Invoke(false);
            });
        }

        public static bool ContainsFriendWithName(string userName)
        {
            return friendList.Any(friend => SameName(friend, userName));
        }

        /// <summary>The request that the named player sent to this one, or null.</summary>
        public static FriendInfo InviteWithName(string userName)
        {
            return invites.FirstOrDefault(invite => SameName(invite, userName));
        }

        public static bool InviteWasLocallySent(string userName)
        {
            // A culture-sensitive ToLower matches the lower-cased names stored here, whereas
            // SameName compares ordinally and ignores case.
            return !string.IsNullOrEmpty(userName) && sentInvites.Contains(userName.ToLower());
        }

        public static string UserNameToPlayfabId(string userName)
        {
            return friendList.FirstOrDefault(friend => SameName(friend, userName))?.FriendPlayFabId;
        }

        public static string PlayFabIdToUserName(string playFabId)
        {
            // Friends are searched first, then incoming requests, so the sender of a request can
            // still be named. The result is null when neither list holds the id.
            return friendList.Concat(invites).FirstOrDefault(friend => friend.FriendPlayFabId == playFabId)?.GetFriendName();
        }

        public static bool IsMutedPlayer(string userName)
        {
            return !string.IsNullOrEmpty(userName) && mutedPlayers.Contains(userName.ToLower());
        }

        /// <summary>Sends a friend request (or accepts theirs), and tells the player through the chat.</summary>
        public static void InviteByPlayFabId(Action<bool> callBack, string playFabId)
        {
            CallFriendsScript("sendFriendRequest", playFabId, result =>
            {
                if (result)
                {
                    // Runs before the list is read again, so a player who had sent this one a
                    // request is still found among the invites; an id found in neither list
                    // records nothing.
                    var name = PlayFabIdToUserName(playFabId);
                    if (name != null)
                        sentInvites.Add(name.ToLower());
                    PhotonChatCtrl.SendPrivateMessage(playFabId, "", PhotonChatCtrl.Message.Type.FriendUpdate);
                }
            }, (result, errorMessage, ignoreProcessError) => callBack?.Invoke(result));
        }

        public static void RemoveFriendWithName(string userName, bool notifyFriend, PlayFabCtrl.CallBackWithError callBack)
        {
            // Friends are looked up first, then incoming requests, so declining a request also
            // goes through removeFriend.
            var playFabId = UserNameToPlayfabId(userName) ?? InviteWithName(userName)?.FriendPlayFabId;
            if (playFabId == null)
            {
                // No script runs; the callback gets false and a message naming the player.
                callBack?.Invoke(false, "Not a friend: " + userName);
                return;
            }

            CallFriendsScript("removeFriend", playFabId, result =>
            {
                // The friend is told only when the removal succeeded and notifyFriend is set.
                if (result && notifyFriend)
                    PhotonChatCtrl.SendPrivateMessage(playFabId, "", PhotonChatCtrl.Message.Type.FriendUpdate);
            }, callBack);
        }

        /// <summary>Mutes or unmutes the named player; with save the list is also stored in user data.</summary>
        public static void MutePlayerWithName(string userName, bool mute, bool save, PlayFabCtrl.CallBackWithError callBack = null)
        {
            // Lower-cased to match IsMutedPlayer. A null or empty name fails without changing
            // anything.
            var name = userName?.ToLower();
            if (string.IsNullOrEmpty(name))
            {
                callBack?.Invoke(false);
                return;
            }

            // Muting a name twice adds it only once, and unmuting a name that is not in the list
            // does nothing.
            if (mute && !mutedPlayers.Contains(name))
                mutedPlayers.Add(name);
            if (!mute)
                mutedPlayers.Remove(name);
            // Listeners are told before any save, so the change shows at once.
            PhotonChatCtrl.onFriendsChange?.Invoke();

            // Without saving, the next UpdateFriendList that finds stored muted names replaces
            // this change.
            if (!save)
            {
                callBack?.Invoke(true);
                return;
            }

            // The whole list is stored as JSON under the one key, overwriting the earlier value.
            var data = new Dictionary<string, string> { { MUTED_PLAYERS_KEY, JsonWrapper.SerializeObject(mutedPlayers) } };
            PlayFabUserInfoCtrl.SavePrivateData(data, result => callBack?.Invoke(result));
        }

        /// <summary>
        /// Reports (or, with isReport false, praises) a player for the number of reasons ticked.
        /// </summary>
        public static void ReportPlayer(string userName, int reasonsCount, bool isReport, ReportType type)
        {
            // Nothing reports back to the caller; script errors are only logged.
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "reportPlayer",
                FunctionParameter = new { userName, reasonsCount, isReport, type = type.ToString() }
            };
            PlayFabClientAPI.ExecuteCloudScript(request, result =>
            {
                if (result.Error != null)
                    Core.Debug.LogErrorPlayFab("reportPlayer: " + result.Error.Message);
            }, PlayFabErrorCtrl.onError);
        }

        /// <summary>
        /// onResult gets the status first. On failure, callBack gets the script's error message, or
        /// its function result as text. On success, the list is read again with chat friends before
        /// callBack gets true.
        /// </summary>
        private static void CallFriendsScript(string functionName, string friendPlayFabId, Action<bool> onResult, PlayFabCtrl.CallBackWithError callBack)
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = functionName,
                FunctionParameter = new { friendPlayFabId }
            };
            PlayFabClientAPI.ExecuteCloudScript(request, result =>
            {
                var ok = result.IsStatusOk();
                onResult(ok);
                if (!ok)
                {
                    callBack?.Invoke(false, result.Error?.Message ?? Convert.ToString(result.FunctionResult));
                    return;
                }
                // callBack gets true even if this second read fails.
                UpdateFriendList(true, updated => callBack?.Invoke(true));
            }, error =>
            {
                PlayFabErrorCtrl.onError(error);
                // onResult is not called on this path, so its follow-up steps, such as the chat
                // message, are skipped.
                callBack?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error));
            });
        }
    }
}
