/*
 * Settings of a sifter that takes a position relative to a target object. The object comes from an
 * id, and the position comes from a list of direction types, a single position type, a distance, a
 * skill aim flag and a personal offset.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs.TargetingSystem;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public partial class ObjectPositionByTargetPositionTypeSifterConfig
    {
        /// <summary>
        /// The "no position found" sentinel, set by the static constructor.
        /// </summary>
        protected static Vector3 defaultVector3;

        public int GameObjectId;

        /// <summary>
        /// An array, so more than one direction may be listed.
        /// </summary>
        public ObjectDirectionType[] PointPosition;

        /// <summary>
        /// A single position type, unlike the list of directions above.
        /// </summary>
        public ObjectPositionType ObjectPositionType;

        public float Distance;

        public bool SkillAimTarget;

        public PersonalOffsetConfig OffsetConfig;

        /// <summary>
        /// The distance is held both as its data and as a computed value.
        /// </summary>
        protected ComplexFloatData DistanceFloatData;
        protected ComplexFloatValue distanceFloatValue;
    }
}
