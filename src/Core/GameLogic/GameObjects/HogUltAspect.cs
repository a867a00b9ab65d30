/*
 * Aspect for networked unit objects, registered through its processor attribute. It reads its
 * settings through Config and declares a rocket spawn timeout and a circular buffer of earlier
 * targets. StartAspect, Update and Release have empty bodies.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityHelpers.Collections;
using UnityHelpers.NetworkExtension;
using Core.GameLogic.Aspects;
using UnityEngine.Networking;

namespace Core.GameLogic.GameObjects
{
    [NetworkAspectProcessor(GameObjectType.Unit)]
    public class HogUltAspect : BaseNetworkAspect, IHogUltAspect
    {

        const string HOGULT_FLY_KEY = "HogUltimateFly";

        public HogUltAspectConfig Config => GetConfig<HogUltAspectConfig>();

        Aspects.UpdateTimeout spawnRocketTimeout;
        CircularBuffer<IGameObject> targetsPreviosBuffer;

        public override void StartAspect()
        {
        }

        public void Update()
        {
        }

        public override void Release()
        {
        }
    }
}
