/*
 * Announces a special kill. It carries the owner's short user id and a SpecialKillMessageType, and
 * on receipt shows an announcement together with the owner's team.
 */
using UnityEngine.Networking;
using Assets.Scripts.UI.Common;

namespace Core.GameLogic.InGameMessages
{
    public class InGameSpecialKillsMessage : InGameMessage
    {
        public short OwnerId { get; private set; }

        public SpecialKillMessageType SpecialMessageType { get; private set; }
        public override MessageType Type => MessageType.SpecialKillsMessage;

        public void Initialize(short ownerId, SpecialKillMessageType killMessageType)
        {
            OwnerId = ownerId;
            SpecialMessageType = killMessageType;
            
        }

        /// <summary>
        /// The layout is an Int16 owner id followed by one byte for the kill type, read back in the
        /// same order. Because of the byte cast, the kill type's value must fit in a byte.
        /// </summary>
        protected override void SerializeData(NetworkWriter writer)
        {
            writer.Write(OwnerId);
            writer.Write((byte) SpecialMessageType);
        }

        protected override void DeserializeData(NetworkReader reader)
        {
            OwnerId = reader.ReadInt16();
            SpecialMessageType = (SpecialKillMessageType) reader.ReadByte();
        }

        protected override void SelfLogic()
        {
            // Runs on receive; does nothing when OwnerId does not resolve to a user in the local InGameUsers.
            var owner = SharedSingletons.Game.InGameUsers.Get(OwnerId);
            if (owner == null)
                return;
            var group = owner.Team;
            // The team is looked up on the receiving side rather than sent in the message.
            UIController.Instance.ShowAnnouncement(OwnerId, SpecialMessageType, group);
        }
    }
}
