/*
 * Represents one invitation badge. Init copies the sender, display name, expected team and target
 * group from the invite event. Start begins a countdown that declines the invitation
 * automatically. Accepting hides the buttons, shows a waiting indicator, pauses one second, then
 * calls MatchGroupController.AcceptInvite. Both accepting and declining end with the owning panel
 * destroying the badge.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using static Core.Client;
using JetBrains.Annotations;
using MatchGameGroup.GroupEvents;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class InviteHandler : MonoBehaviour
    {
        /// <summary>
        /// Seconds waited through WaitForRealTime before the badge declines on its own.
        /// </summary>
        private const float DECLINE_TIMEOUT = 45f;

        [SerializeField]
        private List<GameObject> buttons = new List<GameObject>();

        [SerializeField]
        private Text fromLabel;

        [SerializeField]
        private GameObject waitingIndicator;

        [SerializeField]
        private float acceptBreakTime = 10f;

        private InvitationsPanel parent;
        private string _fromPlayFabId;
        private string _fromUserName;
        public Team _expectedTeam;
        
        /// <summary>
        /// The name of the sender's group, which accepting joins.
        /// </summary>
        public string JoinGroup { get; private set; }

        /// <summary>
        /// Returns the displayed sender name, which InvitationsPanel.RemoveInvitation compares
        /// against.
        /// </summary>
        public string From
        {
            get { return fromLabel.text; }
        }

        /// <summary>
        /// The panel calls this right after instantiating the badge and before Start runs, so
        /// parent and sender are set before either coroutine can use them.
        /// </summary>
        public void Init(InviteToGroupEvent invEvent, InvitationsPanel panel)
        {
            _fromPlayFabId = invEvent.FromPlayFabId;
            parent         = panel;
            _fromUserName = invEvent.FromName;
            fromLabel.text = invEvent.FromName;
            _expectedTeam = invEvent.ExpectedTeam;
            // Stores the same group name that InvitationsPanel.HasInviteToGroup checks, which
            // keeps duplicate invites from one group out.
            JoinGroup = MatchGameGroup.MatchGroup.ChangeOwnerIdToGroupName(invEvent.FromPlayFabId);
        }

        public void OnAccept()
        {
            MatchGamePanel.CloseChooseFriendPanel();
            MatchButtonController.SetInvitationProgressStatus(true);
            StartCoroutine(AcceptCoroutine());
        }

        public void OnDecline()
        {
            // The sender is told first, then the panel destroys this badge, and that destruction
            // also stops its coroutines.
            MatchGroupController.DenialInvite(_fromPlayFabId);
            parent.OnDissmis(gameObject);
        }

        [UsedImplicitly]
        private void Start()
        {
            StartCoroutine(AutoDeclineCoroutine());
        }

        private IEnumerator AutoDeclineCoroutine()
        {
            yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(DECLINE_TIMEOUT));
            OnDecline();
        }

        private IEnumerator AcceptCoroutine()
        {
            foreach (GameObject button in buttons)
            {
                button.SetActive(false);
            }

            waitingIndicator.SetActive(true);

            // The buttons stay hidden and the indicator shows for one second before the accept is
            // sent.
            yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(1f));

            MatchGroupController.AcceptInvite(_fromPlayFabId, this._expectedTeam, this._fromUserName);
            parent.OnDissmis(gameObject);
        }
    }
}
