// Stand-in for UNet's messages (UnityEngine.Networking): MessageBase, NetworkMessage, NetworkMessageDelegate and the MsgType ids.
namespace UnityEngine.Networking
{
    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public abstract class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer)
        {
        }

        public virtual void Deserialize(NetworkReader reader)
        {
        }
    }

    /// <summary>A received message, handed to the handler registered for its type.</summary>
    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            TMsg message = new TMsg();
            message.Deserialize(reader);
            return message;
        }
    }

    /// <summary>The message types of the library itself; the game's own types are numbers above these.</summary>
    public class MsgType
    {
        public const short ObjectDestroy = 1;
        public const short Rpc = 2;
        public const short ObjectSpawn = 3;
        public const short Command = 5;
        public const short UpdateVars = 8;
        public const short Connect = 32;
        public const short Disconnect = 33;
        public const short Ready = 35;
        public const short AddPlayer = 37;
    }
}
