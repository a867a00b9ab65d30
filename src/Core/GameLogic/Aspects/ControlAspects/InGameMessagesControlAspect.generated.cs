namespace Core.GameLogic.Aspects.ControlAspects {
    using UnityEngine;
    using UnityEngine.Networking;


    public partial class InGameMessagesControlAspect
    {
        static int kCmdCmdSendMessageToServer;

        public void CallCmdSendMessageToServer(byte[] bytes)
        {
            NetworkWriter networkWriter = new NetworkWriter();
            // A zero length placeholder, then message type 5 (a command), the command hash and the net id.
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdSendMessageToServer);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WriteBytesFull(bytes);
            SendCommandInternal(networkWriter, 0, "CmdSendMessageToServer");
        }

        static InGameMessagesControlAspect()
        {
            kCmdCmdSendMessageToServer = 412506787;
            NetworkCRC.RegisterBehaviour("InGameMessagesControlAspect", 0);
        }
    }
}
