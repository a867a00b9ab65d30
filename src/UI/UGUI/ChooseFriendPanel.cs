using System;
using Core;
using PlayFab.ClientModels;
using SolleTia.BackEnd;
using UnityEngine;
using UnityHelpers;

namespace UI.UGUI
{
    /// <summary>
    /// Picks a friend (or the add-bot / remove-bot entries) for a team slot of the match group; the
    /// choice goes to the callback given to Show, and the panel closes. The friends are listed by
    /// name, as the group's invite takes them, for the player's own team.
    /// </summary>
    public class ChooseFriendPanel : MonoBehaviour
    {
        private const string AI_SLOT_NAME = "#AI";
        private const string REMOVE_BOT_NAME = "#RemoveBot";

        [SerializeField] private GameObject friendsListGrid;
        [SerializeField] private GameObject friendElementPrefab;

        private Action<string, Team> onChoose;

        public static string AISlotName()
        {
            return AI_SLOT_NAME;
        }

        public static string RemoveBotName()
        {
            return REMOVE_BOT_NAME;
        }

        public void Show(Action<string, Team> chooseCallback)
        {
            onChoose = chooseCallback;
            friendsListGrid.DestroyAllChilds();
            Team team = Client.MatchGroupController.GetPlayer(PlayFabCtrl.PlayFabId)?.TeamId ?? Team.Team0;
            foreach (FriendInfo friend in PlayFabFriendsCtrl.friendList)
            {
                string friendName = friend.GetFriendName();
                GameObject entry = UIHelper.AddChild(friendsListGrid, friendElementPrefab);
                entry.GetComponent<FriendUnit>().SetFriendInfo(friend.FriendPlayFabId, friendName, PlayFabFriendsCtrl.FriendListEntryType.Friend);
                entry.AddListener(button => OnChooseFriend(friendName, team));
            }

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Called by the entries of the list.
        /// </summary>
        public void OnChooseFriend(string friendId, Team team)
        {
            var callback = onChoose;
            OnCancel();
            callback?.Invoke(friendId, team);
        }

        public void OnCancel()
        {
            onChoose = null;
            gameObject.SetActive(false);
        }
    }
}
