/*
 * Extends the Unity networking manager so that the spawnable prefab list comes from a serialized
 * config, each non-null prefab is registered with ClientScene, and prefabs can then be looked up
 * by their GameObjectType. Start fills spawnPrefabs first and then builds the type-to-prefab map.
 * GetPrefabByConfig therefore finds nothing until Start has run with a config assigned. Client and
 * server start callbacks are passed on to the two public delegates after the base handling.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Configs;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.Helpers;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;

namespace Core
{
    public class CustomNetworkManager : NetworkManager
    {
        /// <summary>
        /// Filled once by PrepareConfigs; Dictionary.Add throws on a repeated key, so no two
        /// configured prefabs may share a GameObjectType.
        /// </summary>
        private Dictionary<GameObjectType, GameObject> typeToPrefab = new Dictionary<GameObjectType, GameObject>();
        
        [SerializeField, UsedImplicitly]
        private NetworkObjectPrefabsConfig networkObjectPrefabsConfig;

        /// <summary>
        /// Raised after the base start handling; the null-conditional invoke makes a missing
        /// subscriber harmless.
        /// </summary>
        public Action<NetworkClient> OnStartNetworkClient;
        public Action OnStartNetworkServer;

        public override void OnStartClient(NetworkClient cl)
        {
            base.OnStartClient(client);
            
            OnStartNetworkClient?.Invoke(cl);
        }
        
        public override void OnStartServer()
        {
            base.OnStartServer();
            
            OnStartNetworkServer?.Invoke();
        }

        /// <summary>
        /// Only overwrites transport settings and the address and port; nothing is started here.
        /// </summary>
        public void SetupConnectionConfig(string host, int port)
        {
            //+70 for protocol protocol coast (NW + UDP)  https://stackoverflow.com/questions/36665111/udp-ip-over-ethernet-maximum-packet-size
            connectionConfig.PacketSize = 1370;
            
            connectionConfig.SendDelay = 4;
            connectionConfig.FragmentSize = 900;
            connectionConfig.AcksType = ConnectionAcksType.Acks128;
            connectionConfig.InitialBandwidth =0;
            connectionConfig.NetworkDropThreshold = 60;
            connectionConfig.OverflowDropThreshold = 15;
            connectionConfig.MaxSentMessageQueueSize = 256;
            
            networkAddress = host;
            networkPort = port;
        }
        
        [UsedImplicitly]
        protected void Start()
        {
            // Drops anything assigned in the inspector so the list holds exactly the config's
            // entries, null entries included.
            spawnPrefabs.Clear();
            
            if (networkObjectPrefabsConfig == null)
            {
                Debug.LogError("You don't set network objects config!");
                // Returning here skips PrepareConfigs, so typeToPrefab stays empty and every later
                // lookup logs an error and yields null.
                return;
            }
            
            foreach (var prefab in networkObjectPrefabsConfig.NetworkObjectsPrefabs)
                spawnPrefabs.Add(prefab);
            
            foreach (var prefab in spawnPrefabs)
            {
                if (prefab == null)
                    continue;
                ClientScene.RegisterPrefab(prefab);
            }
            
            PrepareConfigs();
        }

        private void PrepareConfigs()
        {
            foreach (var prefab in networkObjectPrefabsConfig.NetworkObjectsPrefabs)
            {
                if (prefab == null)
                    continue;
                
                // Each non-null prefab needs a NetworkObject component; GetComponent yields null
                // otherwise and reading GameObjectType then throws.
                var type = prefab.GetComponent<NetworkObject>().GameObjectType;
                typeToPrefab.Add(type, prefab);
            }
        }

        /// <summary>
        /// Callers must handle a null result, returned after logging when no configured prefab had
        /// the config's type.
        /// </summary>
        public GameObject GetPrefabByConfig(GameObjectConfig config)
        {
            if (!typeToPrefab.ContainsKey(config.GameObjectType))
            {
                Debug.LogError("Don't find prefab at type: " + config.GameObjectType);
                return null;
            }
            
            return typeToPrefab[config.GameObjectType];
        }

        public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            Debug.LogError("On server add player. " + playerControllerId);
            base.OnServerAddPlayer(conn, playerControllerId);
        }

        public override void OnServerDisconnect(NetworkConnection conn)
        {
            Debug.LogError("On server disconnect");
            base.OnServerDisconnect(conn);
        }
    }
}
