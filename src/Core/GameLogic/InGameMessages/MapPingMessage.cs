/*
 * Minimap ping message carrying a blink index and the sending team as two bytes, written and read
 * in that order. On receipt it shows the ping at that index through MinimapPingController.
 */
using UnityEngine.Networking;
using Core.MinimapPing;

namespace Core.GameLogic.InGameMessages
{
    public class MapPingMessage : InGameMessage
    {
        private byte mapBlinkIndex;
        private Team ownerTeam;

        public override MessageType Type => MessageType.MapPingMessage;

        /// <summary>
        /// Call this before sending; otherwise both bytes keep their zero defaults.
        /// </summary>
        public void Initialize(byte index, Team team)
        {
            mapBlinkIndex = index;
            ownerTeam = team;
        }

        protected override void SerializeData(NetworkWriter writer)
        {
            writer.Write(mapBlinkIndex);
            writer.Write((byte) ownerTeam);
        }

        protected override void DeserializeData(NetworkReader reader)
        {
            mapBlinkIndex = reader.ReadByte();
            ownerTeam = (Team) reader.ReadByte();
        }

        protected override void SelfLogic()
        {
            MinimapPingController.ShowPing(mapBlinkIndex);
        }
    }
}
