/*
 * ScriptableObject asset for sound effects that maps layer names to audio sources, with a default
 * source and a commentator config.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using Core.Sounds;
using UnityEngine;

namespace Core.Factories
{
    [Serializable]
    [CreateAssetMenu(fileName = "SoundEffectsFactoryConfig", menuName = "Configs/CacheConfig/SoundEffectsFactoryConfig")]
    public class SoundEffectsFactoryConfig : UnionConfig
    {
        [Serializable]
        public class LayerAudioSource
        {
            public string Name;
            public AudioSource Source;
        }

        public AudioSource DefaultSource;
        public LayerAudioSource[] LayersSources;
        
        [Space]
        public CommentatorConfig CommentatorConfigure;

        /// <summary>
        /// Matching is case-insensitive under the current culture, and "_default" skips the search.
        /// An unmatched layer that SoundEffectsFactory reports as dependent is retried under its
        /// base layer, recursing until a match is found or a non-dependent name falls through to
        /// DefaultSource.
        /// </summary>
        public AudioSource GetSourceAtLayer(string layer)
        {
            if (layer != "_default")
            {
                foreach (var layerSource in LayersSources)
                    if (string.Equals(layerSource.Name, layer, StringComparison.CurrentCultureIgnoreCase))
                        return layerSource.Source;
            }

            if (SoundEffectsFactory.IsDependedLayer(layer))
                return GetSourceAtLayer(SoundEffectsFactory.GetBasedLayer(layer));
            
            return DefaultSource;
        }
    }
}
