/*
 * Attack animation data for a unit: pose clips, a mix type, and two SimpleAnimationsSet values,
 * one for attacking in place and one for attacking while moving. Each Has* flag is true if either
 * sub-set has that clip. GetNewState wraps a copy of the set in an AttackAnimationsSetState, which
 * gives each sub-set its own start-clip cursor.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Visual.Animations
{
    [Serializable]
    public struct AttackAnimationsSet
    {
        [SerializeField]
        public AnimationClip PoseClip;
        [SerializeField]
        public AnimationClip PoseUpClip;
        [SerializeField]
        public AnimationClip PoseDownClip;
        [SerializeField]     
        public AttackAnimationMixType AnimationMixType ;  

        [FormerlySerializedAs("AditiveAttackSet")]
        [SerializeField]
        public SimpleAnimationsSet AttackSet;   
        
        [FormerlySerializedAs("AditiveAttackSet")]
        [SerializeField]
        public SimpleAnimationsSet InMoveAttackSet;        

        /// <summary>
        /// True if either sub-set has a start clip. If AttackSet has none but InMoveAttackSet has
        /// one, the flag is true.
        /// </summary>
        public bool HasStart => AttackSet.HasStart || InMoveAttackSet.HasStart;

        public bool HasLoop => AttackSet.HasLoop || InMoveAttackSet.HasLoop;

        public bool HasEnd => AttackSet.HasEnd || InMoveAttackSet.HasEnd;

        /// <summary>
        /// Only PoseClip is checked; PoseUpClip and PoseDownClip do not affect this flag.
        /// </summary>
        public bool HasPose => PoseClip != null;

        public bool HasSomeAnimation => AttackSet.HasSomeAnimation || InMoveAttackSet.HasSomeAnimation;

        /// <summary>
        /// Each call builds a fresh state, so both start-clip cursors begin at zero.
        /// </summary>
        public AttackAnimationsSetState GetNewState()
        {
            return new AttackAnimationsSetState(this);
        }

        /// <summary>
        /// Holds a per-use copy of the attack set and one start-clip cursor state for each sub-set,
        /// so rotating the start clip in one sub-set does not move the cursor in the other.
        /// </summary>
        public class AttackAnimationsSetState
        {
            public AttackAnimationsSet Set { get; }

            public SimpleAnimationsSet.SimpleAnimationsSetState AttackSetState { get; }      
            public SimpleAnimationsSet.SimpleAnimationsSetState InMoveAttackSetState { get; }

            /// <summary>
            /// The struct is copied here, so later changes to the caller's set do not reach Set or
            /// the sub-states.
            /// </summary>
            public AttackAnimationsSetState(AttackAnimationsSet set)
            {
                Set = set;
                AttackSetState = new SimpleAnimationsSet.SimpleAnimationsSetState(set.AttackSet);
                InMoveAttackSetState = new SimpleAnimationsSet.SimpleAnimationsSetState(set.InMoveAttackSet);                
            }
        }
    }
}
