/*
 * Declares the enums that select base points and direction sources, plus a sifter that turns a
 * context object into a position by trying each configured CreateObjectPositionType in order. Each
 * helper returns either a point or the sentinel vector. The first non-sentinel point wins; if none
 * wins, the owner's transform position is used and an error is logged. A per-user distance value,
 * initialised from DistanceOrRadius at the start of each search, supplies the distance or radius
 * the helpers use, and Evaluate adds FinalOffsetPosition to whichever point results.
 */
using System;
using Core.GameLogic;
using Core.GameLogic.Behaviours;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Util;
using UnityEngine;
using Core.GameLogic.Aspects.MovableAspects.Util;
using Core.ComplexValue;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// Consumed by CalculatePosition in the target-position sifter to pick the base point that a
    /// direction offset is added to.
    /// </summary>
    public enum ObjectPositionType
    {
        TargetCenterPosition, // using for create physics object, return objectPosition (for rigidbody object return center position)
        TargetPosition, // return target position without calculate center of physics colliders
        TargetPositionByNavMesh // return position according navmesh size
    }

    /// <summary>
    /// Entries of this sifter's PointPosition array; each member maps to one helper in
    /// GetPosition's switch.
    /// </summary>
    public enum CreateObjectPositionType
    {
        OwnerPosition, // position owner object
        OwnerMovingDirection, // direction object movement
        OwnerFireDirection, // direction object fire or rotation
        OwnerAimTarget,  // target with the highest aiming by the player
        OwnerForwardDistance,  // position in front of the object at a fixed distance
        OwnerSpawnPosition,
        RandomPointInRadius,  // random position inside radius
        OwnerCollisionCentre,  // getting collider from object and get centre position
        OwnerSkillTargetDirection, // use skrill target position - direction
    }

    /// <summary>
    /// Used as the PointPosition entries of the target-position sifter's direction search.
    /// </summary>
    public enum ObjectDirectionType
    {
        OwnerMovingDirection, // direction object movement
        OwnerFireDirection, // direction object fire or rotation
        OwnerSkillTargetDirection, // use skrill target position - direction
        CastSkillDirection // request client skill target
    }

    [Serializable]
    [SerializeConfigInfo("Получается позицию относительно объекта. Выбирает её по первому подходящему условию.")]
    [CreateAssetMenu(fileName = "EvaluateObjectPositionByPositionTypeConfig", menuName = "Configs/ContextSifts/EvaluateObjectPositionByPositionTypeConfig")]
    public partial class ObjectPositionByPositionTypeSifterConfig : ContextSiftterVector3Config
    {
        /// <summary>
        /// Sentinel meaning a helper found no result; a real point equal to it under Unity's
        /// approximate comparison is skipped too.
        /// </summary>
        static ObjectPositionByPositionTypeSifterConfig()
        {
            defaultVector3 = new Vector3(-100f, -100f, -100f);
        }

        /// <summary>
        /// FinalOffsetPosition defaults to zero, so Evaluate returns the found point unchanged
        /// until an offset is configured.
        /// </summary>
        public ObjectPositionByPositionTypeSifterConfig()
        {
            DistanceFloatData = new ComplexFloatData();
            distanceFloatValue = new ComplexFloatValue(1f, true, null);
            FinalOffsetPosition = Vector3.zero;
        }

        public override Vector3 Evaluate(ProcessContext context)
        {
            // GetPosition ends with the owner-position fallback rather than the sentinel, so
            // FinalOffsetPosition is added either to a found point or to the owner's position.
            var gameObject = ActionConfig.GetObject(context, GameObjectSifter, GameObjectId);
            return GetPosition(PointPosition, gameObject, context) + FinalOffsetPosition;
        }

        protected Vector3 GetPosition(CreateObjectPositionType[] objectTargetsTypes, IGameObject targetObject,
            ProcessContext context)
        {
            var objectPosition = defaultVector3;
            // DistanceOrRadius becomes the base value before the value is initialised for the root
            // object's UserId. The forward and direction helpers read it as a distance, while
            // RandomPointInRadius reads it as a radius.
            DistanceFloatData.BaseValue = DistanceOrRadius;
            distanceFloatValue.InitializeValue(DistanceFloatData, context.RootObject.UserId);

            // With [OwnerMovingDirection, OwnerPosition], an owner lacking a movable aspect misses
            // the first entry and gets its own position from the second. Entries that cannot miss,
            // such as OwnerPosition, OwnerForwardDistance or OwnerCollisionCentre, end the search,
            // so any later entries are never reached.
            foreach (var createObjectTargetType in objectTargetsTypes)
            {
                switch (createObjectTargetType)
                {
                    case CreateObjectPositionType.OwnerMovingDirection:
                        objectPosition = GetOwnerMovingDirection(targetObject);
                        break;
                    case CreateObjectPositionType.OwnerFireDirection:
                        objectPosition = GetOwnerFireDirection(targetObject);
                        break;
                    case CreateObjectPositionType.OwnerAimTarget:
                        objectPosition = GetOwnerAimTargetPosition(targetObject);
                        break;
                    case CreateObjectPositionType.OwnerForwardDistance:
                        objectPosition = GetOwnerForward(targetObject);
                        break;
                    case CreateObjectPositionType.OwnerPosition:
                        objectPosition = GetOwnerPosition(targetObject);
                        break;
                    case CreateObjectPositionType.RandomPointInRadius:
                        objectPosition = GetRandomPointInRadius(targetObject);
                        break;
                    case CreateObjectPositionType.OwnerSpawnPosition:
                        objectPosition = GetOwnerSpawnPosition(targetObject);
                        break;
                    case CreateObjectPositionType.OwnerCollisionCentre:
                        objectPosition = GetOwnerCentre(targetObject);
                        break;
                    case CreateObjectPositionType.OwnerSkillTargetDirection:
                        objectPosition = OwnerSkillTargetDirection(targetObject, context);
                        break;

                    default: Debug.LogError("Don't find createObjectTargetType: " + createObjectTargetType); break;
                }

                if (objectPosition != defaultVector3)
                {
                    // Released once the search ends, since every iteration may read the value.
                    distanceFloatValue.Release();
                    return objectPosition;
                }
            }

            // Reached when every entry missed or the array was empty.
            distanceFloatValue.Release();
            Debug.LogError("Check evaluate object position config settings. Create object in Owner position");
            return GetOwnerPosition(targetObject);
        }

        /// <summary>
        /// The point is simply the transform position plus the direction times the distance, with
        /// no collider or navmesh handling. For example, direction (1, 0, 0), distance 2 and an
        /// owner at the origin give (2, 0, 0). A zero movement direction falls back to the face
        /// direction, and a missing movable aspect is a miss.
        /// </summary>
        private Vector3 GetOwnerMovingDirection(IGameObject targetObject)
        {
            var objectPosition = Vector3.zero;
            var ownerMoveAspect = targetObject.GetActiveAspect<IMovableAspect>();
            if (ownerMoveAspect == null)
            {
                Debug.Log("Alarm!?! Movable aspect are null!");
                return defaultVector3;
            }

            objectPosition = ownerMoveAspect.MovementDirection;
            if (objectPosition.Equals(Vector3.zero))
            {
                return GetOwnerFireDirection(targetObject);
            }

            return targetObject.gameObject.transform.position +
                   objectPosition * distanceFloatValue.CurrentValue;
        }

        /// <summary>
        /// Misses only when the owner has no face-direction aspect.
        /// </summary>
        private Vector3 GetOwnerFireDirection(IGameObject targetObject)
        {
            var ownerFireAspect = targetObject.GetActiveAspect<IFaceDirectionAspect>();
            if (ownerFireAspect == null)
            {
                return defaultVector3;
            }

            return targetObject.gameObject.transform.position +
                   ownerFireAspect.FaceDirection * distanceFloatValue.CurrentValue;
        }

        private Vector3 GetOwnerAimTargetPosition(IGameObject targetObject)
        {
            Debug.LogError("Don't supported. Need create autoaim");
            return defaultVector3;
        }

        private Vector3 OwnerSkillTargetDirection(IGameObject targetObject, ProcessContext context)
        {
            return defaultVector3;
        }

        /// <summary>
        /// transform.forward has unit length, so the point lies exactly the configured distance
        /// ahead of the owner along its facing.
        /// </summary>
        private Vector3 GetOwnerForward(IGameObject targetObject)
        {
            return targetObject.gameObject.transform.position +
                   targetObject.gameObject.transform.forward * distanceFloatValue.CurrentValue;
        }

        private Vector3 GetOwnerPosition(IGameObject targetObject)
        {
            return targetObject.gameObject.transform.position;
        }

        /// <summary>
        /// Never misses: without a collider it logs an error and falls back to the owner's
        /// position, which ends the search.
        /// </summary>
        private Vector3 GetOwnerCentre(IGameObject targetObject)
        {
            if (targetObject.Collider != null)
                return targetObject.Collider.bounds.center;

            Debug.LogError("Can't find collider in object! " + targetObject.gameObject);
            return GetOwnerPosition(targetObject);
        }

        /// <summary>
        /// insideUnitCircle is mapped onto the XZ plane, so the random offset changes x and z and leaves y
        /// as is; radius 3 gives a point up to 3 units from the owner in that plane.
        /// </summary>
        private Vector3 GetRandomPointInRadius(IGameObject targetObject)
        {
            var randomPoint = UnityEngine.Random.insideUnitCircle * distanceFloatValue.CurrentValue;
            return targetObject.gameObject.transform.position + new Vector3(randomPoint.x, 0f, randomPoint.y);
        }

        private Vector3 GetOwnerSpawnPosition(IGameObject targetObject)
        {
            return Vector3.zero;
        }
    }
}
