/*
 * Owns the match slots layout. Awake spawns a fresh copy of the slots prefab as a child. The
 * button handlers either invite a friend picked in the friend panel or leave the group.
 */
using Assets.Scripts.UI.Common;
using Core;
using UnityEngine;
using static Core.Client;
using JetBrains.Annotations;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class MatchSlotsHolder : MonoBehaviour
    {
        [SerializeField] private GameObject matchSlotsPrefab = default;

        private MatchSlotsCharacters matchSlots;
        public MatchSlotsCharacters MatchSlots => matchSlots;

        public void OnInviteFriend()
        {
            WindowManager.GetWindow<ChooseFriendPanel>().Show(OnChooseFriendCallbackImpl);
        }

        public void OnLeaveGroup()
        {
            MatchGroupController.LeaveGroup();
            MatchButtonController.DisableMatchGroupFromLeave();
        }

        /// <summary>
        /// Ignores any team other than Team0 or Team1, and empty ids. The AI-slot and remove-bot
        /// entries toggle WithAi on the expected match data instead of inviting. A real friend is
        /// invited only while the chosen team has fewer than 3 members.
        /// </summary>
        private void OnChooseFriendCallbackImpl(string friendId, Team team)
        {
            if ((team != Team.Team0 && team != Team.Team1) || string.IsNullOrEmpty(friendId))
            {
                return;
            }

            if (friendId != ChooseFriendPanel.AISlotName() && friendId != ChooseFriendPanel.RemoveBotName())
            {
                int maxPlayersAmount = MatchGroupController.IsCustomGame ? 3 : 3;
                if (MatchGroupController.CountMembersInTeam(team) < maxPlayersAmount)
                {
                    MatchGroupController.InvitePlayer(friendId, team, null);
                }
            }
            else
            {
                SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.WithAi = !SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.WithAi;
                MatchButtonController.Instance.UpdateMatchButtons();
            }
        }

        private void CreateSlots()
        {
            // Any earlier layout is destroyed before spawning, so only one instance is kept.
            if (matchSlots?.gameObject != null)
                Destroy(matchSlots.gameObject);

            var obj = gameObject.AddChild(matchSlotsPrefab);
            matchSlots = obj.GetComponent<MatchSlotsCharacters>();
        }

        [UsedImplicitly]
        private void Awake()
        {
            CreateSlots();
        }
    }
}
