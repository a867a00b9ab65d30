/*
 * ScriptableObject asset that the factories and GameObjectsCache receive as settings, carrying a
 * count of objects to create ahead of use.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Factories
{
    [Serializable]
    [CreateAssetMenu(fileName = "CacheConfig", menuName = "Configs/CacheConfig/BaseCacheConfig")]
    public class GameObjectsCacheConfig : UnionConfig
    {
        [SerializeField]
        [UsedImplicitly]
        public int PreinstancesObjectsCount;
    }
}
