/*
 * A scene component that only holds inspector-set references: a configs folder path, the game
 * configs container, the network object prefab config and a prefabs folder path.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Configs;
using JetBrains.Annotations;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects
{
    public class PostProcessorDataContainer : MonoBehaviour
    {
        [UsedImplicitly, SerializeField]
        public string PathToConfigsFolder;
        
        [UsedImplicitly, SerializeField]
        public GameConfigsContainer GameConfigsContainer;

        [UsedImplicitly, SerializeField]
        public NetworkObjectPrefabsConfig NetworkObjectPrefabsConfig;

        [UsedImplicitly, SerializeField]
        public string PathToGameObjectsPrefabsFolder;
    }
}
