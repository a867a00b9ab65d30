using System;
using Core.SoundSystems;
using UnityEngine;

namespace Core.Sounds
{
    /// <summary>
    /// The commentator's phrases: one set of clips per commentary type, and the lines for a unit
    /// missed by the local user's team or by the enemy.
    /// </summary>
    [Serializable]
    public class CommentatorConfig
    {
        [Serializable]
        public class CommentaryElement
        {
            public CommentaryType Type;
            public AudioClip[] Clips;

            /// <summary>
            /// Null when there are no clips.
            /// </summary>
            public AudioClip GetRandomClip()
            {
                return Clips != null && Clips.Length > 0 ? Clips[UnityEngine.Random.Range(0, Clips.Length)] : null;
            }
        }

        /// <summary>
        /// Sound layer the commentator speaks on.
        /// </summary>
        public string Layer = "Commentator";

        public CommentaryElement[] Elements = new CommentaryElement[0];

        public CommentaryElement OwnUnitMissed = new CommentaryElement();
        public CommentaryElement EnemyUnitMissed = new CommentaryElement();
    }
}
