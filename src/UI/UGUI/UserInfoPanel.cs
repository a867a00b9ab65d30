/*
 * Shows another player's profile card: name, id, level, rank, ladder rating and position, with
 * friend, mute or unmute, like, report and admin-ban actions. Both init methods reset the labels
 * to placeholders, lay out the action buttons through EnableUI, then start server requests.
 * Opening by name first looks up the account to get its PlayFab id. The combined-info reply fills
 * the rank and character, then chains a one-entry leaderboard request whose reply sets the rating,
 * the position and the name and id used by later actions. Action handlers disable the buttons
 * while a request runs and call EnableUI again from their callbacks to rebuild the layout.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SolleTia.BackEnd;
using Assets.Scripts.UI.ResultScreen;

using PlayFab;
using PlayFab.ClientModels;

using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI 
{
   	public class UserInfoPanel : MonoBehaviour 
	{
		/// <summary>
		/// Placeholder shown in the level, ratio and position labels until the server replies.
		/// </summary>
		private const string DefaultString = "???";

		public Text nameText;
		public Button addFriendButton;
		public GameObject addFriendProgressSprite;
		public Button mutePlayerButton;
		public Button unmutePlayerButton;
		public GameObject mutePlayerProgressSprite;
		public Button likeButton;
		public Button reportButton;
		public Text winRatioLabel;
		public Text positionLabel;
		public Text rankLabel;
		public Text playerIdLabel;
		public Text levelLabel;
		public Text leftActionLabel;
		public Text centerActionLabel;
		public Text rightActionLabel;
		public Color disabledColor;
		public Color enabledGreenColor;
		public Color enabledRedColor;
		[SerializeField]
		private RankGetter rankGetter;

		public GameObject progressSprite;
		public ReportPlayerWindow reportWindow;
		public GameObject infoWindow;
		
		// allow admin to ban the selected user
		[SerializeField]
		private GameObject banButton;
		[SerializeField]
		private Text banSuccessText;
		[SerializeField]
		private Text userPlayFabIdText;
		
		/// <summary>
		/// userName drives every friend, mute and report call and the self check in EnableUI.
		/// </summary>
		private string userName;
		private string playFabId;

		//Initialization
		public void Awake() 
		{
			// Sub-windows and both mute buttons start hidden; EnableUI decides later which of the
			// mute buttons to show.
			mutePlayerButton.gameObject.SetActive(false);
			unmutePlayerButton.gameObject.SetActive(false);
			infoWindow.SetActive(false);
			reportWindow.gameObject.SetActive(false);
			
			// The admin fields are optional in the inspector, hence the null checks before
			// touching them.
			if (banSuccessText != null) 
			{
				banSuccessText.gameObject.SetActive(false);
			}
			if (banButton != null) 
			{
				banButton.SetActive(false);
			}			
			if (userPlayFabIdText != null) 
			{
				userPlayFabIdText.gameObject.SetActive(false);
			}
		}

		public void InitWithPlayfabId(string name, string playfabId, string characterTypeParm) 
		{
			// Labels reset to placeholders so values from the previously shown player don't linger
			// while the new requests are pending. Rank is blanked rather than set to the
			// placeholder.
			infoWindow.SetActive(true);
			addFriendProgressSprite.SetActive(false);
			mutePlayerProgressSprite.SetActive(false);
			userName = name;
			playFabId = playfabId;
			nameText.text = name;
			levelLabel.text = DefaultString;
			rankLabel.text = string.Empty;
			winRatioLabel.text = DefaultString;
			positionLabel.text = DefaultString;
			rankGetter.CreatedObject.SetGameObjectActiveSafe(false);
			progressSprite.SetActive(true);

			String playerId = PlayFabCtrl.PlayFabIDToUniquePlayerId(playfabId);
			// A null or empty converted id leaves the label blank.
			playerIdLabel.text = !String.IsNullOrEmpty(playerId) ? playerId : string.Empty;
			
			bool enablePressAction = true;
			EnableUI(enablePressAction);
			
			// The two requests run independently. Only the combined-info reply or its error hides
			// progressSprite, not the level reply.
			FetchPlayerCombinedInfo(playfabId);
			FetchPlayerLevel(playfabId);
		}

		public void InitWithPlayerName(string name, string characterTypeParm) 
		{
			infoWindow.SetActive(true);
			addFriendProgressSprite.SetActive(false);
			mutePlayerProgressSprite.SetActive(false);
			userName = name;
			nameText.text = name;
			levelLabel.text = DefaultString;
			playerIdLabel.text = string.Empty;
			winRatioLabel.text = DefaultString;
			positionLabel.text = DefaultString;
			rankGetter.CreatedObject.SetGameObjectActiveSafe(false);
			progressSprite.SetActive(true);

			bool enablePressAction = true;
			EnableUI(enablePressAction);

			// Looks the account up by title display name to get the PlayFab id that the level and
			// combined-info requests need. On failure the panel keeps its placeholders.
			var getRequest = new GetAccountInfoRequest ();
			getRequest.TitleDisplayName = name;

			Action<GetAccountInfoResult> onGetSuccess = delegate(GetAccountInfoResult getInfoResult)
			{
				String playerId = PlayFabCtrl.PlayFabIDToUniquePlayerId(getInfoResult.AccountInfo.PlayFabId);
				playerIdLabel.text = !String.IsNullOrEmpty(playerId) ? playerId : string.Empty;

				FetchPlayerCombinedInfo(getInfoResult.AccountInfo.PlayFabId);
				FetchPlayerLevel(getInfoResult.AccountInfo.PlayFabId);
			};

            Action<PlayFabError> onError = delegate (PlayFabError error)
			{
				PlayFabErrorCtrl.onError (error);
				progressSprite.SetActive (false);
			};

			PlayFabClientAPI.GetAccountInfo (getRequest, onGetSuccess, onError, null, null);
		}

		public void OnTapBan()
		{
			// Bans the id shown in userPlayFabIdText, which UpdateAdmin fills only for admins. The
			// button is hidden at once so it can't be pressed twice, and AddBanResult brings it
			// back on failure.
			PlayFabAdminCtrl.AddBun(userPlayFabIdText.text, AddBanResult);
			banButton.SetActive(false);
		}

		void EnableUI(Boolean enable)
		{
			bool isFinisBoard = GameState.ActiveState == GameState.State.FinisBoard;
			// Names are compared after lowercasing, so the local player is recognised whatever the
			// casing.
			bool isMe = userName.ToLower() == PlayFabCtrl.UserName.ToLower();

			addFriendButton.gameObject.SetActive(true);

			// A pending invite from this player, one sent from this device, or viewing oneself
			// disables the friend button regardless of enable. Otherwise it is usable only for
			// non-friends while enable is true.
			if (PlayFabFriendsCtrl.InviteWithName(userName) != null || PlayFabFriendsCtrl.InviteWasLocallySent(userName) || isMe) 
			{
				addFriendButton.interactable = false;
				centerActionLabel.color = disabledColor;
			} 
			else 
			{
				bool friend = PlayFabFriendsCtrl.ContainsFriendWithName(userName);
				addFriendButton.interactable = !friend && enable;
				centerActionLabel.color = !friend && enable ? enabledGreenColor : disabledColor;
			}

			// Viewing oneself, or any player on the finish board, shows the side actions greyed
			// out: like on the finish board and mute elsewhere. Report stays visible but disabled.
			if (isMe || isFinisBoard) 
			{
				if (GameState.ActiveState == GameState.State.FinisBoard) 
				{
					likeButton.gameObject.SetActive(true);
					likeButton.interactable = false;
					mutePlayerButton.gameObject.SetActive(false);
				}
				else
				{
					mutePlayerButton.gameObject.SetActive(true);
					mutePlayerButton.interactable = false;
					likeButton.gameObject.SetActive(false);
				}

				leftActionLabel.text = GameState.ActiveState == GameState.State.FinisBoard ? Localization.Get("user_info_like_action_label", true) : Localization.Get("user_info_mute_action_label", true);
				leftActionLabel.color = disabledColor;

				unmutePlayerButton.gameObject.SetActive(false);

				reportButton.gameObject.SetActive(true);
				reportButton.interactable = false;
				rightActionLabel.color = disabledColor;
			} 
			else 
			{		
				if (GameState.ActiveState == GameState.State.FinisBoard) 
				{
					mutePlayerButton.gameObject.SetActive(false);
					unmutePlayerButton.gameObject.SetActive(false);
					likeButton.gameObject.SetActive(true);
					likeButton.interactable = enable;
					leftActionLabel.text = Localization.Get("user_info_like_action_label", true);
				} 
				else 
				{
					// Mute and unmute buttons are exclusive: the current mute list picks which one
					// shows and which label text goes with it.
					bool canMute = !PlayFabFriendsCtrl.IsMutedPlayer(userName);
					mutePlayerButton.gameObject.SetActive(canMute);
					unmutePlayerButton.gameObject.SetActive(!canMute);
					mutePlayerButton.interactable = enable;
					unmutePlayerButton.interactable = enable;
					likeButton.gameObject.SetActive(false);
					leftActionLabel.text = canMute ? Localization.Get("user_info_mute_action_label", true) : Localization.Get("user_info_unmute_action_label", true);
				}
				
				leftActionLabel.color = enable ? enabledGreenColor : disabledColor;

				reportButton.gameObject.SetActive(true);
				reportButton.interactable = enable;
				rightActionLabel.color = enable ? enabledRedColor : disabledColor;
			}
		}

		protected void FetchPlayerLevel(String playfabId) 
		{
			PlayFabCtrl.GetPlayerLevelCallback callBack = delegate(bool result, int playerLevel) 
			{
				// Level is shown one higher than stored, so a stored 0 shows as "1". A failed
				// lookup also shows "1".
				levelLabel.text = result ? (playerLevel + 1).ToString() : "1";
			};

			PlayFabCtrl.GetPlayerLevel(playfabId, callBack);
		}

		protected void FetchPlayerCombinedInfo(String playfabId) 
		{
			var getInfoRequest = new GetPlayerCombinedInfoRequest { PlayFabId = playfabId };
			getInfoRequest.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
			{
				GetPlayerStatistics = true,
				GetUserReadOnlyData = true,
				GetUserData = true
			};
			
			// Runs only on success, so a failed combined-info request also skips the leaderboard
			// request and leaves rating and position as placeholders.
			Action<GetPlayerCombinedInfoResult> onGetSuccess = delegate(GetPlayerCombinedInfoResult getInfoResult) 
			{
				progressSprite.SetActive (false);
				rankGetter.CreatedObject.SetGameObjectActiveSafe(true);

				// refresh charactertype in rankgetter based on character equipped
				if (getInfoResult.InfoResultPayload.UserData != null && getInfoResult.InfoResultPayload.UserData.ContainsKey("SelectedCharacter"))
				{
					rankGetter.CreatedObject.SetCharacterType(getInfoResult.InfoResultPayload.UserData["SelectedCharacter"].Value);
				}
				else
				{
					var foundCharacters = new List<string>();
					if (getInfoResult.InfoResultPayload.UserData != null)
					{
						foreach (var userdata in getInfoResult.InfoResultPayload.UserData)
						{
							if (userdata.Key.Contains("Character-") && userdata.Key.Contains("-equip"))
							{
								foundCharacters.Add(userdata.Key.Replace("-equip",""));
							}
						}
					}

					if (foundCharacters.Count > 0)
					{
						// Random.Range with ints excludes the upper bound, so with 3 found the
						// index is 0, 1 or 2. With none found, the character type is left as it
						// was.
						rankGetter.CreatedObject.SetCharacterType(foundCharacters[UnityEngine.Random.Range(0, foundCharacters.Count)]);
					}
				}

			    // Stays 0 when no rank statistic exists; the loop stops at the first entry named
			    // rank.
			    int rankValue = 0;

				foreach(StatisticValue value in getInfoResult.InfoResultPayload.PlayerStatistics)
				{
					if (value.StatisticName == "rank") 
					{
						rankValue = value.Value;
						break;
					}
				}

				rankLabel.text = UIRankTools.RankFullStringRepresentation(UIRankTools.RankFromFullRankValue(rankValue), true);
                rankGetter.CreatedObject.SetRank(rankValue, false, true);

				//jump to onupdaterank statistic
				PlayFabUserInfoCtrl.GetLeaderboardAroundPlayer("MMRstat", 1, OnUpdateRankStatistic, playfabId);
			};

			Action<PlayFabError> onError = delegate (PlayFabError error)
			{
				progressSprite.SetActive (false);
				PlayFabErrorCtrl.onError (error);
			};

			PlayFabClientAPI.GetPlayerCombinedInfo (getInfoRequest, onGetSuccess, onError, null, null);

			// Runs as soon as the request is sent, not after it returns, so admin controls appear
			// before the profile data.
			UpdateAdmin(playfabId);
		}

		// allow admin to ban the selected user
		protected void UpdateAdmin(String playfabId)
		{
			// The ban success text is hidden on each profile load. Ban button and id label show
			// only for admins, and the id text is written only in that case.
			bool isAdmin = PlayFabAdminCtrl.IsAdmin;
			if (banSuccessText != null) 
			{
				banSuccessText.gameObject.SetActive(false);
			}
			if (banButton != null) 
			{
				banButton.SetActive(isAdmin);
			}			
			if (userPlayFabIdText != null) 
			{
				userPlayFabIdText.gameObject.SetActive(isAdmin);
			}
			if (!isAdmin) 
			{
				return;
			}
			userPlayFabIdText.text = playfabId;
		}

		protected void AddBanResult(bool result)
		{
			// On success the ban button stays hidden and the confirmation text appears. On failure
			// the button returns for another try.
			if (result) 
			{
				banSuccessText.gameObject.SetActive(true);
				banSuccessText.text = "Petuch is banned!";
			}
			else
			{
				banButton.SetActive(true);
			}
		}

		/// <summary>
		/// When the panel is opened by name, this is the only place playFabId is assigned, so friend
		/// invites need this ladder reply first. Position is zero-based, so 0 shows as "1". The name is overwritten with the
		/// ladder's display name.
		/// </summary>
		protected void OnUpdateRankStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard) 
		{			
			// Requested with a count of one around the player, and the code takes the first entry
			// as that player. An empty or failed reply leaves the placeholders.
			if (result && leaderboard.Count > 0) 
			{
				PlayerLeaderboardEntry entry = leaderboard[0];	
				userName = entry.DisplayName;
				playFabId = entry.PlayFabId;
				nameText.text = entry.DisplayName;
				winRatioLabel.text = RankRatingEntryUIHandler.DeserializeMMR(entry.StatValue);
                positionLabel.text = (entry.Position + 1).ToString();
			}	
		}

		public void OnTapBackground()
		{
			infoWindow.SetActive(false);
		}

		public void OnTapAddFriendButton()
		{
			// Buttons are disabled and the friend button hidden while the invite runs.
			// EnableUI(true) in the callback shows it again, then interactable is overridden so a
			// successful invite leaves it greyed out.
			EnableUI(false);
			addFriendButton.gameObject.SetActive(false);
			addFriendProgressSprite.SetActive(true);

			Action<bool> onAdded = delegate(bool result) 
			{
				EnableUI(true);
				addFriendProgressSprite.SetActive(false);
				addFriendButton.interactable = !result;
				centerActionLabel.color = !result ? enabledGreenColor : disabledColor;
			};

			// A muted player is unmuted before the invite, with no callback awaited.
			if (PlayFabFriendsCtrl.IsMutedPlayer(userName)) 
			{
				PlayFabFriendsCtrl.MutePlayerWithName(userName, false, false, null);
			}
			PlayFabFriendsCtrl.InviteByPlayFabId(onAdded, playFabId);
		}

		public void OnPressMuteActionButton()
		{
			string muteActionMessage;
			// Three confirmation texts: unmute if already muted, otherwise a friend-specific or
			// plain mute warning.
			if (PlayFabFriendsCtrl.IsMutedPlayer(userName)) 
			{
				muteActionMessage = Localization.Get("friends_screen_unmute_action_msg", true);
			} 
			else 
			{
				muteActionMessage = PlayFabFriendsCtrl.ContainsFriendWithName(userName) ? Localization.Get("friends_screen_mute_friend_action_msg", true) : Localization.Get("friends_screen_mute_action_msg", true);
			}
			NotificationViewManager.ShowActionWindow(muteActionMessage, this.OnConfirmMuteAction);
		}

		void OnConfirmMuteAction(bool confirm) 
		{
			if (confirm) 
			{
				// The action toggles: a muted player gets unmuted, anyone else gets muted.
				bool mute = !PlayFabFriendsCtrl.IsMutedPlayer(userName);
				EnableUI(false);
				mutePlayerButton.gameObject.SetActive(false);
				unmutePlayerButton.gameObject.SetActive(false);
				mutePlayerProgressSprite.SetActive(true);

				// The callback ignores the outcome and just rebuilds the layout, which re-reads
				// the mute list to pick the mute or unmute button.
				var callBack = new PlayFabCtrl.CallBackWithError((bool result, string errorMessage, bool ignoreProcessError) => 
				{
					EnableUI(true);
					mutePlayerProgressSprite.SetActive(false);
				});

				// Friends go through RemoveFriendWithName instead of MutePlayerWithName.
				if (PlayFabFriendsCtrl.ContainsFriendWithName(userName)) 
				{
					PlayFabFriendsCtrl.RemoveFriendWithName(userName, true, callBack);
				}
				else
				{
					PlayFabFriendsCtrl.MutePlayerWithName(userName, mute, true, callBack);
				}
			}
		}

		public void OnPressReportPlayerButton()
		{
			// Finish-board reports are sent as personal reports, others as in-game ones.
			PlayFabFriendsCtrl.ReportType type = GameState.ActiveState == GameState.State.FinisBoard ? PlayFabFriendsCtrl.ReportType.PersonalReport : PlayFabFriendsCtrl.ReportType.IngameReport;
			reportWindow.gameObject.SetActive(true);

			reportWindow.InitReportWindow(userName, true, type);
		}

		public void OnPressLikePlayerButton()
		{
			reportWindow.gameObject.SetActive(true);
			// Liking reuses the report window, with the second argument false and the in-game
			// type.
			reportWindow.InitReportWindow(userName, false, PlayFabFriendsCtrl.ReportType.IngameReport);
		}
	}
}
