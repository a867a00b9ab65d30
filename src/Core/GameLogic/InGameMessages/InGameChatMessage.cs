/*
 * Carries one user's emoticon to the battle chat: Initialize sets the sender and the emoticon, the
 * two serialize methods write and read them in matching order, and SelfLogic finds the sender
 * among the game's users and shows the emoticon with the sender's name and team.
 */
using Assets.Scripts.UI.Chat;
using UnityEngine.Networking;

namespace Core.GameLogic.InGameMessages
{
    /// <summary>
    /// An emoticon that a user posts to the battle chat.
    /// </summary>
    public class InGameChatMessage : InGameMessage
    {
        public short OwnerId { get; private set; }
        public string EmoticonId { get; private set; }

        public override MessageType Type => MessageType.InGameChatMessage;

        public void Initialize(short ownerId, string emoticonId)
        {
            OwnerId = ownerId;
            EmoticonId = emoticonId;
        }

        protected override void SerializeData(NetworkWriter writer)
        {
            writer.Write(OwnerId);
            // A null emoticon id goes out as an empty string.
            writer.Write(EmoticonId ?? string.Empty);
        }

        protected override void DeserializeData(NetworkReader reader)
        {
            // Must read in the write order: the short owner id, then the string.
            OwnerId = reader.ReadInt16();
            EmoticonId = reader.ReadString();
        }

        /// <summary>
        /// Expects OwnerId to be a user of the local InGameUsers.
        /// </summary>
        protected override void SelfLogic()
        {
            var users = SharedSingletons.Game.InGameUsers;
            var owner = users.Get(OwnerId);
            if (owner == null)
            {
                Debug.LogError("Chat message from unknown user " + OwnerId);
                return;
            }

            // False when there is no local user.
            var isLocalUser = users.HasLocalUser && users.LocalUser.UniqueId == OwnerId;
            // Team0 gives index 0; any other team gives 1.
            var teamIndex = owner.Team.Equals(Team.Team0) ? 0 : 1;
            UIBattleChat.ShowKillNotification(EmoticonId, owner.InGameUserModel.UserName, teamIndex, isLocalUser == false);
        }
    }
}
