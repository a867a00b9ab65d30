/*
 * Keeps the client-side copy of the affectors imposed on a networked game object, grouped into one
 * set per affector config. Changes arrive as client RPCs for imposing and disposing, and as a
 * targeted RPC that resyncs an affector's remaining time. Each RPC turns its short id into the
 * config and finds the affector in that config's set by its hash. Initial deserialization disposes
 * everything held and re-imposes each entry read from the stream. Update ticks every held affector
 * each frame, Release disposes them all, and listeners are told of each add, remove and time
 * update through the action properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower, GameObjectType.Projectile)]
    public partial class ReceiveAffectorAspect : BaseNetworkAspect, IReceiveAffectorAspect
    {
        /// <summary>
        /// Raised after an affector is created, added, started and given its stack count and
        /// lifetime, before the config's client start callback.
        /// </summary>
        public Action<IAffector> OnAddAffector { get; set; }
        public Action<IAffector> OnRemoveAffector { get; set; }
        private ReceiveAffectorAspectConfig Config => GetConfig<ReceiveAffectorAspectConfig>();
        /// <summary>
        /// Per config, the set of affectors currently held. ClientDisposeAffector removes a key
        /// once its set empties.
        /// </summary>
        private readonly Dictionary<AffectorConfig, HashSet<IAffector>>
            imposedClientAffectors = new Dictionary<AffectorConfig, HashSet<IAffector>>();
        /// <summary>
        /// Returns the live dictionary, not a copy, so callers that change it change this aspect's
        /// state.
        /// </summary>
        public Dictionary<AffectorConfig, HashSet<IAffector>> GetImposedClientAffectors => imposedClientAffectors;
        /// <summary>
        /// Raised only by TargetSynchRemainingTime, after it overwrites an affector's remaining
        /// time.
        /// </summary>
        public Action<IAffector> OnUpdateAffector { get; set; }

        public override void StartAspect()
        {

        }
        
        public override void AllAspectsStarted()
        {
        }

        public override void Release()
        {
            ReleaseAffectors();
        }

        /// <summary>
        /// Runs on every client and forwards to ClientImposeAffector, which ignores a hash already
        /// held for that config.
        /// </summary>
        [ClientRpc,UsedImplicitly]
        private void RpcImposeAffector(short affectorConfigId, int affectorHash, uint casterId, int countStackAffectors, float lifeTime)
        {
            ClientImposeAffector(affectorConfigId, affectorHash, casterId, countStackAffectors, lifeTime);
        }

        [ClientRpc,UsedImplicitly]
        private void RpcDisposeAffector(short affectorConfigId, int affectorHash)
        {
            ClientDisposeAffector(affectorConfigId, affectorHash);
        }

        /// <summary>
        /// Runs on one connection only. It overwrites the remaining lifetime of the affector
        /// matching both config id and hash, and does nothing when either is not held.
        /// </summary>
        [TargetRpc,UsedImplicitly]
        public void TargetSynchRemainingTime(NetworkConnection target, short affectorConfigId, int affectorHash, float time)
        {
            AffectorConfig key =
                SharedSingletons.ConfigsContainer.GetConfig<AffectorConfig>(affectorConfigId);
            if (imposedClientAffectors.ContainsKey(key))
            {
                    var affectors = imposedClientAffectors[key];
                    var foundAffector = affectors.FirstOrDefault(x => x.AffectorHash == affectorHash);
                    if (foundAffector == null) return;
                    foundAffector.RemainingLiveTime = time;
                    OnUpdateAffector?.Invoke(foundAffector);
            }
        }

        /// <summary>
        /// Unity calls this every frame, which drives each held affector's own Update.
        /// </summary>
        [UsedImplicitly]
        private void Update()
        {
            UpdateAffectors();
        }

        /// <summary>
        /// Returns 0 for a config with no entry rather than throwing.
        /// </summary>
        public int CountOfAffectors(AffectorConfig affectorConfig)
        {
            if (imposedClientAffectors.ContainsKey(affectorConfig))
            {
                return imposedClientAffectors[affectorConfig].Count;
            }

            return 0;
        }
        public IEnumerable<AffectorConfig>  AffectorsEnumerable => imposedClientAffectors.Keys;
        public IEnumerable<HashSet<IAffector>>  AffectorsHashSet => imposedClientAffectors.Values;

        /// <summary>
        /// Gets or creates the set for the config and creates the affector through the config with
        /// Owner. It then initializes the affector with the hash, resolves the caster, adds and
        /// starts it, and only after Start assigns the stack count and remaining lifetime.
        /// </summary>
        protected void ClientImposeAffector(short affectorConfigId, int affectorHash, uint casterId, int countStackAffectors, float lifeTimeValue)
        {
            var key = SharedSingletons.ConfigsContainer.GetConfig<AffectorConfig>(affectorConfigId);
            if (!imposedClientAffectors.ContainsKey(key))
            {
                imposedClientAffectors.Add(key, new HashSet<IAffector>());
            }
            
            // The hash identifies an affector within its config, so a repeated impose for the same
            // hash changes nothing and fires no callbacks.
            if (imposedClientAffectors[key].FirstOrDefault(x => x.AffectorHash == affectorHash)!=null) {return;}

            var affector = key.Create(Owner);
            affector.Initialize(affectorHash);
            // A casterId of 0 means no caster. Otherwise the object is looked up by network id,
            // and Start gets its user-controlled unit, or null if the lookup found nothing.
            var caster = casterId == 0
                ? null
                : SharedSingletons.Game.ModeData.ObjectsContainer.GetObject(casterId);

            imposedClientAffectors[key].Add(affector);
            affector.Start(Owner, caster?.GetUserControlledUnit());
            affector.CountStackAffectors = countStackAffectors;
            affector.RemainingLiveTime = lifeTimeValue;

            OnAddAffector?.Invoke(affector);
            (key as IAffectorClientCallback)?.OnStartAtClient(Owner);
        }
        /// <summary>
        /// Reverses ClientImposeAffector: disposes the affector, removes it from its set, drops the
        /// config key when the set empties, then notifies listeners and the config's client
        /// callback.
        /// </summary>
        protected void ClientDisposeAffector(short affectorConfigId, int affectorHash)
        {
            var key = SharedSingletons.ConfigsContainer.GetConfig<AffectorConfig>(affectorConfigId);
            // An unknown config or hash is logged and ignored, so a dispose for something never
            // imposed has no other effect.
            if (!imposedClientAffectors.ContainsKey(key))
            {
                Debug.LogError(
                    $"Обнаружена попытка удалить аффектор, который не был добавлен! config: {key.name}");
                return;
            }

            var foundAffector = imposedClientAffectors[key].FirstOrDefault(x => x.AffectorHash == affectorHash);
            if (foundAffector == null)
            {
                Debug.LogError("null affector??");
                return;
            }

            foundAffector.Dispose();
            imposedClientAffectors[key].Remove(foundAffector);
            // Dropping the empty set keeps AffectorsEnumerable and CountOfAffectors from reporting
            // a config with no affectors.
            if (imposedClientAffectors[key].Count <= 0)
            {
                imposedClientAffectors.Remove(key);
            }
            OnRemoveAffector?.Invoke(foundAffector);
            (key as IAffectorClientCallback)?.OnEndAtClient(Owner);
        }

        protected void UpdateAffectors()
        {
            foreach (var keyValuePair in imposedClientAffectors)
            {
                // Skips empty sets before iterating them.
                if (keyValuePair.Value.Count <= 0) continue;
                foreach (var aspectsAffector in keyValuePair.Value)
                {
                    // An affector's Update must not add or remove entries here, because changing a
                    // Dictionary or HashSet during foreach throws InvalidOperationException.
                    aspectsAffector.Update();
                }
            }
        }

        protected void ReleaseAffectors()
        {
            // Copies the sets and clears the dictionary first, so disposal and callbacks run
            // against an already empty dictionary and cannot disturb this loop.
            var tempList = new List<HashSet<IAffector>>(imposedClientAffectors.Values);
            imposedClientAffectors.Clear();
            foreach (var keyValuePair in tempList)
            {
                foreach (var aspectsAffector in keyValuePair)
                {
                    aspectsAffector.Dispose();
                    OnRemoveAffector?.Invoke(aspectsAffector);
                    (aspectsAffector.Config as IAffectorClientCallback)?.OnEndAtClient(Owner);
                }
            }
        }

        protected override void OnDeserializeAspect(NetworkReader reader, bool initialState)
        {
            // Only the initial state carries affector data; later deserializations read nothing
            // here.
            if(!initialState) return;
            // A failure while releasing is logged instead of thrown, so the stream is still read
            // and the new affectors are still imposed.
            try
            {
                ReleaseAffectors();
            }
            catch (SystemException e)
            {
                Debug.LogError(e);
            }
            // The entry count is a byte, so at most 255 entries. Each entry is int16 config id,
            // int32 hash, uint32 caster id, int32 stack count and float lifetime, read in exactly
            // this order.
            var count = reader.ReadByte();
            for (int i = 0; i < count; i++)
            {
                var configId = reader.ReadInt16();
                var affectorHash = reader.ReadInt32();
                var casterId = reader.ReadUInt32();
                var stackCount = reader.ReadInt32();
                var lifeTime = reader.ReadSingle();
                
                // Entries repeating a hash for the same config are skipped by the duplicate check.
                ClientImposeAffector(configId, affectorHash, casterId, stackCount, lifeTime);
            }
        }
    }
}
