using System;
using UnityEngine;

namespace Core.Sounds
{
    /// <summary>
    /// A sound of a config: one of Clips, picked at random each time, at Volume.
    /// </summary>
    [Serializable]
    public class AudioClipInfo
    {
        public AudioClip[] Clips;

        [Range(0f, 1f)]
        public float Volume = 1f;

        public bool HasClips => Clips != null && Clips.Length > 0;

        /// <summary>
        /// Null when there are no clips.
        /// </summary>
        public AudioClip GetRandomClip()
        {
            return HasClips ? Clips[UnityEngine.Random.Range(0, Clips.Length)] : null;
        }
    }
}
