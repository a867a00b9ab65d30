/*
 * Sends an in-game message's bytes from the client to the server as a command, under one fixed
 * command id registered with the class.
 */
namespace Core.GameLogic.Aspects.ControlAspects {
    using UnityEngine.Networking;


    public partial class InGameMessagesControlAspect
    {
        static int kCmdCmdSendMessageToServer;

        public void CallCmdSendMessageToServer(byte[] bytes)
        {
            // The whole byte array goes into one command on channel 0.
            NetworkWriter networkWriter = StartCommand(kCmdCmdSendMessageToServer);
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
