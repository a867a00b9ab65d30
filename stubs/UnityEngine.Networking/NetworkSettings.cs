// Stand-in for UNet's connection settings (UnityEngine.Networking): Channels, ConnectionAcksType, ConnectionConfig; the loopback only holds them.
namespace UnityEngine.Networking
{
    public class Channels
    {
        public const int DefaultReliable = 0;
        public const int DefaultUnreliable = 1;
    }

    /// <summary>How many reliable messages a channel may have in flight.</summary>
    public enum ConnectionAcksType
    {
        Acks32,
        Acks128
    }

    public class ConnectionConfig
    {
        public ushort PacketSize;
        public ushort FragmentSize;
        public uint SendDelay;
        public ConnectionAcksType AcksType;
        public uint InitialBandwidth;
        public byte NetworkDropThreshold;
        public byte OverflowDropThreshold;
        public ushort MaxSentMessageQueueSize;
    }
}
