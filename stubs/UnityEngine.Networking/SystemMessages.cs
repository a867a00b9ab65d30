// Stand-in for UNet's own messages (UnityEngine.Networking): the bodies of Ready and AddPlayer between the loopback's client and server.
namespace UnityEngine.Networking
{
    internal class ReadyMessage : MessageBase
    {
    }

    internal class AddPlayerMessage : MessageBase
    {
        public short playerControllerId;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(playerControllerId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            playerControllerId = reader.ReadInt16();
        }
    }
}
