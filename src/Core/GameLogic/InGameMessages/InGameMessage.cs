/*
 * Base for small network messages, each encoded as one MessageType byte followed by the subclass's
 * own data. Serialize writes that byte and then calls SerializeData. The static Deserialize reads
 * the byte, creates the matching subclass, fills it through DeserializeData and runs its
 * SelfLogic, so receive-side effects happen as part of decoding. An unknown type byte logs an
 * error and yields null.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.InGameMessages
{
    public abstract class InGameMessage
    {
        public abstract MessageType Type { get; }

        /// <summary>
        /// Each value is sent as its byte number, so reordering or inserting entries changes how
        /// both ends read existing messages.
        /// </summary>
        public enum MessageType : byte
        {
            HealthChangeMessage,
            CritHealthChangeMessage,
            MissMessage,
            MapPingMessage,
            InGameChatMessage,
            KillsMessage,
            SpecialKillsMessage
        }

        protected abstract void SerializeData(NetworkWriter writer);

        protected abstract void DeserializeData(NetworkReader reader);

        public static InGameMessage Deserialize(byte[] data)
        {
            NetworkReader reader = new NetworkReader(data);
            MessageType type = (MessageType)reader.ReadByte();
            InGameMessage message = null;
            switch (type)
            {
                case MessageType.HealthChangeMessage:
                {
                    message = new HealthChangeMessage();
                    break;
                }
                case MessageType.CritHealthChangeMessage:
                {
                    message = new CritHealthChangeMessage();
                    break;
                }
                case MessageType.MissMessage:
                {
                    message = new MissMessage();
                    break;
                }
                case MessageType.MapPingMessage:
                {
                    message = new MapPingMessage();
                    break;
                }
                case MessageType.InGameChatMessage:
                {
                    message = new InGameChatMessage();
                    break;
                }
                case MessageType.KillsMessage:
                {
                    // KillsMessage maps to InGameKillsMessage, not to a class of the same name.
                    message = new InGameKillsMessage();
                    break;
                }
                case MessageType.SpecialKillsMessage:
                {
                    message = new InGameSpecialKillsMessage();
                    break;
                }
                default:
                {
                    Debug.LogError(@"Not implemented Message Type!");
                    break;
                }
            }
            
            // SelfLogic runs only after DeserializeData, so overrides can use the decoded fields.
            message?.DeserializeData(reader);
            message?.SelfLogic();
            return message;
        }

        public byte[] Serialize()
        {
            var writer = new NetworkWriter();
            writer.Write((byte)Type);
            SerializeData(writer);
            return writer.AsArray();
        }

        /// <summary>
        /// Does nothing by default; overrides add the effect a message has where it is received.
        /// </summary>
        protected virtual void SelfLogic()
        {
        }
    }
}
