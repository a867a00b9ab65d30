/*
 * Shows incoming group invitations as badges in a grid, with at most one badge per sender group,
 * and switches on a click blocker while a badge appears. Awake stores the component in a static
 * field so that RemoveInvitation and DismissAllInvites can reach the live panel from anywhere.
 * Start subscribes ShowInvitation to MatchGroupController.OnInviteEvent, and OnDestroy removes
 * that subscription. Each badge is an InviteHandler that reports back through OnDissmis. Disabling
 * the panel destroys every badge it holds.
 */
using Assets.Scripts.UI.Common;
using Core;
using static Core.Client;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class InvitationsPanel : MonoBehaviour
    {
        public GameObject gridContainer;
        public GameObject badge;
        public EmptyGraphic uiBlocker;

        /// <summary>
        /// The live panel used by the static methods. Awake sets it, and OnDestroy clears it only
        /// while it still points at this panel, so a newer panel is left in place.
        /// </summary>
        private static InvitationsPanel instance;

        [UsedImplicitly]
        protected void Awake()
        {
            instance = this;
            instance.uiBlocker.raycastTarget = false;
        }
        
        protected void Start()
        {
            MatchGroupController.OnInviteEvent += ShowInvitation;
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            MatchGroupController.OnInviteEvent -= ShowInvitation;
            
            if (instance == this)
            {
                instance = null;
            }
        }

        public void ShowInvitation(MatchGameGroup.GroupEvents.InviteToGroupEvent invEvent)
        {
            // While the panel is inactive, invitations are dropped, not queued.
            if (!gameObject.activeSelf)
            {
                return;
            }

            // The sender's group is checked against each badge's JoinGroup value.
            if (HasInviteToGroup(MatchGameGroup.MatchGroup.ChangeOwnerIdToGroupName(invEvent.FromPlayFabId)))
            {
                return;
            }

            // AddChild instantiates the badge prefab under the grid and resets its local position,
            // rotation and scale.
            var badgeGameObject = UIHelper.AddChild(gridContainer, badge);
            var badgeHandler = badgeGameObject.GetComponent<InviteHandler>();
            badgeHandler.Init(invEvent, this);

            // The blocker now catches clicks, and each removal or dismissal turns it off again.
            uiBlocker.raycastTarget = true;
        }

        /// <summary>
        /// A badge is destroyed only when both its displayed sender name (From) and its JoinGroup
        /// match. Nothing happens when there is no panel or the panel is inactive.
        /// </summary>
        public static void RemoveInvitation(string from, string groupName)
        {
            if (instance == null || !instance.gameObject.activeSelf)
            {
                return;
            }

            instance.uiBlocker.raycastTarget = false;

            var handlers = instance.gridContainer.GetComponentsInChildren<InviteHandler>();

            if (handlers != null)
            {
                foreach (var handler in handlers)
                {
                    if (handler.JoinGroup == groupName && handler.From == from)
                    {
                        Destroy(handler.gameObject);
                    }
                }
            }
        }
        
        /// <summary>
        /// GetComponentsInChildren without includeInactive returns only active badges, so an
        /// inactive badge for the same group does not block a new one.
        /// </summary>
        protected bool HasInviteToGroup(string groupName)
        {
            var handlers = gridContainer.GetComponentsInChildren<InviteHandler>();

            if (handlers == null || handlers.Length == 0)
            {
                return false;
            }

            foreach (var handler in handlers)
            {
                if (handler.JoinGroup == groupName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Badges call this after an accept or decline to destroy themselves and release the click
        /// blocker.
        /// </summary>
        public void OnDissmis(GameObject invitationBadge)
        {
            Destroy(invitationBadge);
            instance.uiBlocker.raycastTarget = false;
        }

        /// <summary>
        /// Each badge's OnDecline sends a denial and destroys that badge, and the match buttons are
        /// refreshed afterwards. A panel instance must exist before this is called.
        /// </summary>
        public static void DismissAllInvites()
        {
            var handlers = instance.gridContainer.GetComponentsInChildren<InviteHandler>();

            foreach (var badge in handlers)
            {
                badge.OnDecline();
            }
            
            MatchButtonController.Instance.UpdateMatchButtons();
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            // The grid can already be gone during teardown.
            if (gridContainer == null)
            {
                return;
            }
            
            var handlers = gridContainer.GetComponentsInChildren<InviteHandler>();
            if (handlers != null)
            {
                foreach (var handler in handlers)
                {
                    Destroy(handler.gameObject);
                }
            }
        }
    }
}
