/*
 * Connects the respawn-control aspect to UNet messaging: the static constructor assigns an id to
 * each remote call and registers a handler for it. Each handler reads the call's arguments from
 * the NetworkReader and invokes the aspect's method with them. The CallCmd methods write their
 * argument after the command id and send it to the server. Read order and types must stay in step
 * with what the sender writes.
 */
namespace Core.GameLogic.Aspects {
    using UnityEngine.Networking;


    public partial class UserUnitRespawnControlAspect
    {
        /// <summary>
        /// Message ids, set by the static constructor before any handler is registered or any
        /// command is sent.
        /// </summary>
        static int kRpcRpcSetUnitNetworkId;
        static int kRpcRpcStartRespawn;
        static int kRpcRpcChangeCharacter;
        static int kRpcRpcShowSelectCharacterBlock;
        static int kTargetRpcTargetSyncNextRespawnByMoneyTime;
        static int kCmdCmdChangeCharacter;
        static int kCmdCmdRespawnUserByMoney;

        protected static void InvokeRpcRpcSetUnitNetworkId(NetworkBehaviour obj, NetworkReader reader)
        {
            ((UserUnitRespawnControlAspect)obj).RpcSetUnitNetworkId(reader.ReadUInt32());
        }

        /// <summary>
        /// Reads two floats and then a byte, in that order; swapping them would pass wrong values
        /// to RpcStartRespawn.
        /// </summary>
        protected static void InvokeRpcRpcStartRespawn(NetworkBehaviour obj, NetworkReader reader)
        {
            ((UserUnitRespawnControlAspect)obj).RpcStartRespawn(reader.ReadSingle(), reader.ReadSingle(), reader.ReadByte());
        }

        protected static void InvokeRpcRpcChangeCharacter(NetworkBehaviour obj, NetworkReader reader)
        {
            ((UserUnitRespawnControlAspect)obj).RpcChangeCharacter(reader.ReadInt16());
        }

        protected static void InvokeRpcRpcShowSelectCharacterBlock(NetworkBehaviour obj, NetworkReader reader)
        {
            ((UserUnitRespawnControlAspect)obj).RpcShowSelectCharacterBlock(reader.ReadBoolean());
        }

        /// <summary>
        /// A target RPC reaches a single client, so the connection argument is that client's ready
        /// connection, not a value from the message.
        /// </summary>
        protected static void InvokeRpcTargetSyncNextRespawnByMoneyTime(NetworkBehaviour obj, NetworkReader reader)
        {
            ((UserUnitRespawnControlAspect)obj).TargetSyncNextRespawnByMoneyTime(ClientScene.readyConnection, reader.ReadSingle());
        }

        public void CallCmdChangeCharacter(short characterConfigIndex)
        {
            // StartCommand opens the message with the command id; the index follows as a short.
            NetworkWriter networkWriter = StartCommand(kCmdCmdChangeCharacter);
            networkWriter.Write(characterConfigIndex);
            // Sent on channel 0.
            SendCommandInternal(networkWriter, 0, "CmdChangeCharacter");
        }

        public void CallCmdRespawnUserByMoney(short characterConfigIndex)
        {
            NetworkWriter networkWriter = StartCommand(kCmdCmdRespawnUserByMoney);
            networkWriter.Write(characterConfigIndex);
            SendCommandInternal(networkWriter, 0, "CmdRespawnUserByMoney");
        }

        static UserUnitRespawnControlAspect()
        {
            kRpcRpcSetUnitNetworkId = 901957992;
            NetworkBehaviour.RegisterRpcDelegate(typeof(UserUnitRespawnControlAspect), kRpcRpcSetUnitNetworkId, InvokeRpcRpcSetUnitNetworkId);
            kRpcRpcStartRespawn = 422339787;
            NetworkBehaviour.RegisterRpcDelegate(typeof(UserUnitRespawnControlAspect), kRpcRpcStartRespawn, InvokeRpcRpcStartRespawn);
            kRpcRpcChangeCharacter = 245432532;
            NetworkBehaviour.RegisterRpcDelegate(typeof(UserUnitRespawnControlAspect), kRpcRpcChangeCharacter, InvokeRpcRpcChangeCharacter);
            kRpcRpcShowSelectCharacterBlock = 444635266;
            NetworkBehaviour.RegisterRpcDelegate(typeof(UserUnitRespawnControlAspect), kRpcRpcShowSelectCharacterBlock, InvokeRpcRpcShowSelectCharacterBlock);
            kTargetRpcTargetSyncNextRespawnByMoneyTime = 1729695277;
            NetworkBehaviour.RegisterRpcDelegate(typeof(UserUnitRespawnControlAspect), kTargetRpcTargetSyncNextRespawnByMoneyTime, InvokeRpcTargetSyncNextRespawnByMoneyTime);
            // Commands only get ids here, for sending; no delegate is registered for them.
            kCmdCmdChangeCharacter = 2041119967;
            kCmdCmdRespawnUserByMoney = 1468213456;
            NetworkCRC.RegisterBehaviour("UserUnitRespawnControlAspect", 0);
        }
    }
}
