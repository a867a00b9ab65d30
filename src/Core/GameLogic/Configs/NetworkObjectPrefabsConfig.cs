/*
 * Asset that lists the prefabs to be used as network objects.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "NetworkObjectPrefabsConfig", menuName = "Configs/OtherConfigs/NetworkObjectPrefabsConfig")]
    public class NetworkObjectPrefabsConfig : ScriptableObject
    {
        [SerializeField] 
        public GameObject[] NetworkObjectsPrefabs;
    }
}
