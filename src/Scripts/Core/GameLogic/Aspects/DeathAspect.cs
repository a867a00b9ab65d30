/*
 * Tracks whether the owning unit, projectile, tower or aura is dead, and raises OnDeath on clients
 * when the server calls one of three death RPCs. Each RPC sets IsDead, resolves any killer id
 * through the shared objects container and passes the result to InvokeOnDeath. Release marks the
 * object dead without raising the event.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using static Core.SharedSingletons;
using UnityEngine;
using UnityEngine.Networking;

namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Projectile, GameObjectType.Tower,
        GameObjectType.Aura)]
    public class DeathAspect : BaseNetworkAspect, IDeathAspect
    {
        public event Action<IGameObject, IGameObject, CorpseType> OnDeath;

        private DeathAspectConfig Config => GetConfig<DeathAspectConfig>();

        public bool IsDead { get; private set; }

        public override void StartAspect()
        {
            // Each start clears a flag left by an earlier death or Release.
            IsDead = false;
        }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();
        }

        [ClientRpc]
        public void RpcOnDeath(CorpseType corpseType)
        {
            IsDead = true;
            InvokeOnDeath(null, corpseType);
        }

        [ClientRpc]
        public void RpcOnDeathWithKiller(uint killerId)
        {
            IsDead = true;
            var killerGameObject = Game.ModeData.ObjectsContainer.GetObject(killerId);
            // Only the killer is sent, so the corpse is CorpseType.Default.
            InvokeOnDeath(killerGameObject, CorpseType.Default);
        }
        
        [ClientRpc]
        public void RpcOnDeathWithKillerAndType(uint killerId, CorpseType corpseType)
        {
            IsDead = true;
            var killerGameObject = Game.ModeData.ObjectsContainer.GetObject(killerId);
            InvokeOnDeath(killerGameObject, corpseType);
        }

        public override void Release()
        {
            IsDead = true;
        }

        private void InvokeOnDeath(IGameObject killerGameObject, CorpseType corpseType)
        {
            // Set before the event so handlers can read it from Owner; RpcOnDeath passes null,
            // which clears it.
            Owner.LastHitSource = killerGameObject;
            try
            {
                // A throwing subscriber is logged instead of escaping the RPC, but any subscribers
                // after it are skipped.
                OnDeath?.Invoke(Owner, killerGameObject, corpseType);
            }
            catch (Exception e)
            {
                Debug.LogError("Проблема при вызове OnDeath: " + e);
            }
        }
    }
}
