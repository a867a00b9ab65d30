/*
 * Hooks the skill state RPC into UNet before the class is first used: the static constructor maps
 * the RPC hash to a handler that passes the message on to RpcOnSkillStateChange.
 */
namespace Core.GameLogic.Aspects {
    using Core.GameLogic.Configures;
    using UnityEngine.Networking;


    public partial class CastSkillsAspect
    {
        static int kRpcRpcOnSkillStateChange;

        /// <summary>
        /// Reads an Int16 and then a SkillState byte; the sender must write them in this order.
        /// </summary>
        protected static void InvokeRpcRpcOnSkillStateChange(NetworkBehaviour obj, NetworkReader reader)
        {
            ((CastSkillsAspect)obj).RpcOnSkillStateChange(reader.ReadInt16(), (SkillState)reader.ReadByte());
        }

        static CastSkillsAspect()
        {
            kRpcRpcOnSkillStateChange = 2086137652;
            NetworkBehaviour.RegisterRpcDelegate(typeof(CastSkillsAspect), kRpcRpcOnSkillStateChange, InvokeRpcRpcOnSkillStateChange);
            NetworkCRC.RegisterBehaviour("CastSkillsAspect", 0);
        }
    }
}
