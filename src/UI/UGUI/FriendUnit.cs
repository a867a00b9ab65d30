using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// One entry of a friends list: the friend it stands for, shown by name.
    /// </summary>
    public class FriendUnit : MonoBehaviour
    {
        [SerializeField] private Text nameLabel;

        private string friendPlayFabId;
        private PlayFabFriendsCtrl.FriendListEntryType entryType;

        public void SetFriendInfo(string playFabId, string friendName, PlayFabFriendsCtrl.FriendListEntryType type)
        {
            friendPlayFabId = playFabId;
            entryType = type;
            nameLabel.text = friendName;
        }
    }
}
