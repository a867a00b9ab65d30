/*
 * Lists friends as selectable buttons. The friends-change handler is registered in Awake and
 * removed in OnDestroy, so it also fires while the panel is disabled. OnFriendsChange ignores it
 * then, and OnEnable rebuilds the list anyway. OnBreak resets the spectating label and hides the
 * break button, and choosing a friend shows the button again.
 */
using UnityEngine;
using UnityHelpers;
using PlayFab.ClientModels;
using SolleTia.BackEnd;
using UnityEngine.UI;

namespace UI.UGUI
{
	public class SpectatorPanel : MonoBehaviour
	{
		public GameObject friendsListGrid;
		public GameObject friendElementPrefab;
		public Text currentSpectating;
		public GameObject breakBtn;
		
		private void Awake()
		{
			PhotonChatCtrl.onFriendsChange += OnFriendsChange;
		}

		private void OnDestroy()
		{
			PhotonChatCtrl.onFriendsChange -= OnFriendsChange;
		}

		private void OnEnable()
		{
			ShowFriends();
			OnBreak();
		}

		public void OnBreak()
		{
			currentSpectating.text = "-NONE-";
			breakBtn.SetActive(false);
		}

		public void OnCancel()
		{
			OnBreak();
			WindowManager.PopCurrentPanel();
		}
		
		public void OnFriendsChange()
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}

			ShowFriends();
		}

		private void ShowFriends()
		{
			// The grid is rebuilt from scratch on each call, so repeated changes never duplicate
			// entries.
			_UIExtensions.DestroyAllChilds(friendsListGrid);
			foreach (FriendInfo friend in PlayFabFriendsCtrl.friendList)
			{
				GameObject iconGO = UIHelper.AddChild(friendsListGrid, friendElementPrefab);
				iconGO.GetComponent<FriendUnit>().SetFriendInfo(friend.FriendPlayFabId, friend.GetFriendName(), PlayFabFriendsCtrl.FriendListEntryType.Friend);
				_UIExtensions.AddListener(iconGO, OnChoose);
			}

			_UIExtensions.SortChilds(friendsListGrid);
		}

		private void OnChoose(GameObject button)
		{
			// A button without FriendUnit is logged and ignored, leaving the break button as it
			// was.
			if (button.GetComponent<FriendUnit>() == null)
			{
				Debug.LogError("Not find FriendUnit on button \"" + button.name + "\"");
				return;
			}

			Core.Debug.LogError("REMOVED CODE");
			breakBtn.SetActive(true);
		}
	}
}
