/*
 * Settings of a sifter that takes a position from a game object. The object comes from a sifter
 * and an id, and the position comes from a list of position types, a distance or radius, and a
 * final offset.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public partial class ObjectPositionByPositionTypeSifterConfig
    {
        /// <summary>
        /// The "no position found" sentinel, set by the static constructor.
        /// </summary>
        protected static Vector3 defaultVector3;

        public ContextSiftterIGameObjectConfig GameObjectSifter;

        public int GameObjectId;

        /// <summary>
        /// An array, so more than one position type may be listed.
        /// </summary>
        public CreateObjectPositionType[] PointPosition;

        public float DistanceOrRadius;

        public Vector3 FinalOffsetPosition;

        /// <summary>
        /// The distance is held both as its data and as a computed value.
        /// </summary>
        protected ComplexFloatData DistanceFloatData;
        protected ComplexFloatValue distanceFloatValue;
    }
}
