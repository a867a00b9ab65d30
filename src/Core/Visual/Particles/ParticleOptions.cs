/*
 * Serialized settings a ParticleConfig hands to ParticleObject: the prefab, the attach point type,
 * the destroy mode and the play, clear and detach flags that Initialize, Play, Stop and Destroy
 * read.
 */
using System;
using UnityEngine;

namespace Core.Visual.Particles
{
    [Serializable]
    public struct ParticleOptions
    {
        [JetBrains.Annotations.UsedImplicitly, SerializeField]
        GameObject particlePrefab;
        public GameObject ParticlePrefab { get { return particlePrefab; } }
        [JetBrains.Annotations.UsedImplicitly, SerializeField]
        public FxTransformType TransformType;

        /// <summary>
        /// Values are stored as numbers in assets, so existing ones must not change; AutoWhenEnd is
        /// 0 and so is the default for a fresh struct.
        /// </summary>
        public enum DestroyMode
        {
            AutoWhenEnd = 0,
            ManualInstant = 10,
            ManualWhenEnd = 20,
        }

        [SerializeField, JetBrains.Annotations.UsedImplicitly]
        public DestroyMode Destroy;
        [SerializeField, JetBrains.Annotations.UsedImplicitly]
        public bool AutoPlay;
        [SerializeField, JetBrains.Annotations.UsedImplicitly]
        public bool ClearOnPlay;
        [JetBrains.Annotations.UsedImplicitly, SerializeField]
        public bool ClearOnStop;
        [JetBrains.Annotations.UsedImplicitly, Space, SerializeField]
        public bool DetachFromParent;
        [JetBrains.Annotations.UsedImplicitly, SerializeField]
        public bool DetachToCorpse;
    }
}
