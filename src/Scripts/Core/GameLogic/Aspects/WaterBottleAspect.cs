/*
 * The concrete water bottle aspect for units and projectiles. It reads capture progress through
 * the base deserialization logic and sends state changes as a byte over a client RPC, which casts
 * the byte back and sets WaterBottleState.
 */
using JetBrains.Annotations;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine.Networking;

namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(new[]
    {
        GameObjectType.Unit,
        GameObjectType.Projectile,
    })]
    public class WaterBottleAspect : BaseWaterBottleAspect
    {
        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            DeserializeLogic(reader, isInitialState);
        }

        [ClientRpc]
        private void RpcSynchWaterState(byte newState)
        {
            // Goes through the base setter, so clients see OnStateChanged only for a different
            // state.
            WaterBottleState = (WaterBottleState)newState;
        }
        
        protected override void SyncWaterStateLogic(byte newState)
        {
            RpcSynchWaterState(newState);
        }
    }
}
