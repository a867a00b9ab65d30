using System;
using Core.Factories;
using UnityEngine;
using UnityHelpers;
using Object = UnityEngine.Object;

namespace Core.Sounds
{
    /// <summary>
    /// Plays the game's sound effects on the audio sources of their layers (see
    /// SoundEffectsFactoryConfig). A layer "Effects.Guns" depends on "Effects" and uses its source
    /// when it has none of its own. Every sound gets its own copy of the layer's source, placed at
    /// the object or point it belongs to.
    /// </summary>
    public class SoundEffectsFactory
    {
        private const char LayerSeparator = '.';

        private readonly SoundEffectsFactoryConfig config;

        public SoundEffectsFactory(SoundEffectsFactoryConfig config)
        {
            this.config = config;
            CommentatorController = new CommentatorController(config.CommentatorConfigure, this);
        }

        public CommentatorController CommentatorController { get; }

        public static bool IsDependedLayer(string layer)
        {
            return !string.IsNullOrEmpty(layer) && layer.IndexOf(LayerSeparator) > 0;
        }

        /// <summary>
        /// "Effects.Guns" gives "Effects"; a layer without a base gives itself.
        /// </summary>
        public static string GetBasedLayer(string layer)
        {
            if (!IsDependedLayer(layer))
                return layer;

            return layer.Substring(0, layer.LastIndexOf(LayerSeparator));
        }

        public void PlayOneShot(AudioClipInfo info, GameObject target, string layer)
        {
            if (info == null || !info.HasClips)
                return;

            PlayOneShot(info.GetRandomClip(), target, info.Volume, layer);
        }

        public void PlayOneShot(AudioClip clip, GameObject target, float volume, string layer)
        {
            if (clip == null)
                return;

            var source = CreateSource(layer, target != null ? target.transform : null, Vector3.zero);
            if (source == null)
                return;

            source.PlayOneShot(clip, volume);
            Object.Destroy(source.gameObject, clip.length);
        }

        /// <summary>
        /// Plays the clip once on the object; disposing stops it early.
        /// </summary>
        public IDisposable PlayOnce(AudioClipInfo info, GameObject target, string layer)
        {
            return Play(info, target != null ? target.transform : null, Vector3.zero, layer, false);
        }

        /// <summary>
        /// Plays the clip once at a point; disposing stops it early.
        /// </summary>
        public IDisposable PlayOnce(AudioClipInfo info, Vector3 position, string layer)
        {
            return Play(info, null, position, layer, false);
        }

        /// <summary>
        /// Loops the clip on the object until the result is disposed.
        /// </summary>
        public IDisposable PlayLoop(ProccesAudioClipInfo info, GameObject target, string layer)
        {
            return Play(info, target != null ? target.transform : null, Vector3.zero, layer, true);
        }

        /// <summary>
        /// Null when there is nothing to play.
        /// </summary>
        private IDisposable Play(AudioClipInfo info, Transform parent, Vector3 position, string layer, bool loop)
        {
            if (info == null || !info.HasClips)
                return null;

            var clip = info.GetRandomClip();
            var source = CreateSource(layer, parent, position);
            if (source == null)
                return null;

            source.clip = clip;
            source.loop = loop;
            source.volume = info.Volume;
            source.Play();

            if (!loop)
            {
                Object.Destroy(source.gameObject, clip.length);
            }

            return new SimpleDisposable(() =>
            {
                if (source != null)
                {
                    source.Stop();
                    Object.Destroy(source.gameObject);
                }
            });
        }

        /// <summary>
        /// A copy of the layer's source under the parent, or at the point when there is none.
        /// </summary>
        private AudioSource CreateSource(string layer, Transform parent, Vector3 position)
        {
            var template = config?.GetSourceAtLayer(layer);
            if (template == null)
            {
                Debug.LogError("No audio source for sound layer " + layer);
                return null;
            }

            var sourceObject = parent != null
                ? Object.Instantiate(template.gameObject, parent, false)
                : Object.Instantiate(template.gameObject, position, Quaternion.identity);
            return sourceObject.GetComponent<AudioSource>();
        }
    }
}
