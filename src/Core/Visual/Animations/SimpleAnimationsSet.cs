/*
 * A start, loop and end clip, plus optional extra start clips and time offsets. GetStart returns
 * the main start clip and the extra start clips in turn, using a cursor kept in a
 * SimpleAnimationsSetState. Without a state it always returns the main start clip.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Visual.Animations
{
    [Serializable]
    public struct SimpleAnimationsSet
    {
        [FormerlySerializedAs("StartClip")]
        [SerializeField]
        AnimationClip startClip;
        
        [FormerlySerializedAs("LoopClip")]
        [SerializeField]
        AnimationClip loopClip;
        
        [FormerlySerializedAs("EndClip")]
        [SerializeField]
        AnimationClip endClip;
        
        [SerializeField]
        AnimationClip[] additionalStartClips;
        
        [SerializeField]
        public TimeOffsets Offsets;

        public bool HasStart => startClip != null;

        public bool HasLoop => loopClip != null;

        public bool HasEnd => endClip != null;

        public bool HasSomeAnimation => HasStart || HasLoop || HasEnd;

        /// <summary>
        /// Compares only the three main clips; the extra start clips and Offsets are ignored.
        /// </summary>
        public bool Equal(SimpleAnimationsSet set)
        {
            return startClip == set.startClip && loopClip == set.loopClip && endClip == set.endClip;
        }

        public AnimationClip GetStart(SimpleAnimationsSetState state = null)
        {
            var start = startClip;
            // The cursor moves only when a state is passed and at least one extra start clip
            // exists.
            if (state != null && additionalStartClips != null && additionalStartClips.Length > 0)
            {
                // Index 0 means the main start clip, and index n means extra clip n-1.
                if (state.StartClipIndex > 0 && state.StartClipIndex <= additionalStartClips.Length)
                {
                    start = additionalStartClips[state.StartClipIndex - 1];
                }

                // The cursor wraps over the extra clips plus the main clip. With 2 extra clips it
                // runs 0, 1, 2, 0, and the calls return start, extra[0], extra[1], start.
                state.StartClipIndex = (state.StartClipIndex + 1) % (additionalStartClips.Length + 1);
            }

            return start;
        }

        public AnimationClip GetLoop()
        {
            return loopClip;
        }

        public AnimationClip GetEnd()
        {
            return endClip;
        }

        public SimpleAnimationsSetState GetNewState()
        {
            return new SimpleAnimationsSetState(this);
        }

        /// <summary>
        /// Joins the clip names, with a space after each one.
        /// </summary>
        private string ClipsAsString(AnimationClip[] clips)
        {
            string s = "";
            foreach (var clip in clips)
            {
                s += $"{clip} ";
            }

            return s;
        }

        /// <summary>
        /// Holds the start-clip cursor for one use of a set. Set is a copy taken when the state is
        /// made.
        /// </summary>
        public class SimpleAnimationsSetState
        {
            public int StartClipIndex;
            public SimpleAnimationsSet Set { get; }

            public SimpleAnimationsSetState(SimpleAnimationsSet set)
            {
                Set = set;
            }
        }
        
        [Serializable]
        public struct TimeOffsets
        {
            [SerializeField]
            public float Start;
            
            [SerializeField]
            public float End;
        }
    }
}
