/*
 * Computes a position relative to a game object taken from the process context by trying each
 * configured direction type in order and keeping the first result that differs from a sentinel
 * vector. Each direction helper returns the sentinel when it cannot produce a point, so the search
 * moves on to the next entry. CalculatePosition turns a usable direction into a point using the
 * collider centre, the transform position or a navmesh search. A per-user distance value is
 * initialised at the start of GetPosition and released on every exit path, because the helpers
 * read its CurrentValue while the search runs. If no entry succeeds, the owner's own position is
 * returned.
 */
using System;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Util;
using UnityEngine;
using Core.ComplexValue;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "EvaluateObjectPositionByTargetPositionTypeSifterConfig ",
        menuName = "Configs/ContextSifts/EvaluateObjectPositionByTargetPositionTypeSifterConfig")]
    [SerializeConfigInfo(" Создает позицию относительно объекта, по вектору стрельбы или мувмента")]
    public partial class ObjectPositionByTargetPositionTypeSifterConfig : ContextSiftterVector3Config
    {
        /// <summary>
        /// Sets the sentinel that means "no position from this entry". GetPosition compares results
        /// against it with Unity's approximate vector equality, so a real point equal to it also
        /// counts as a miss.
        /// </summary>
        static ObjectPositionByTargetPositionTypeSifterConfig()
        {
            defaultVector3 = new Vector3(-100f, -100f, -100f);
        }

        /// <summary>
        /// Each instance owns one distance data/value pair. GetPosition reconfigures this pair on
        /// every call rather than allocating a new one.
        /// </summary>
        public ObjectPositionByTargetPositionTypeSifterConfig()
        {
            DistanceFloatData = new ComplexFloatData();
            distanceFloatValue = new ComplexFloatValue(1f, true, null);
        }

        public override Vector3 Evaluate(ProcessContext context)
        {
            var gameObject = context.Get<IGameObject>(GameObjectId.ToString());
            return GetPosition(PointPosition, gameObject, context);
        }

        protected Vector3 GetPosition(ObjectDirectionType[] objectTargetsTypes, IGameObject targetObject,
            ProcessContext context)
        {
            var objectPosition = defaultVector3;
            // Distance is copied into the base value before initialisation, so a change to
            // Distance takes effect on the next evaluation. The value is initialised for the root
            // object's UserId.
            DistanceFloatData.BaseValue = Distance;
            distanceFloatValue.InitializeValue(DistanceFloatData, context.RootObject.UserId);

            // A missing target returns the sentinel itself rather than an owner position, after
            // releasing the distance value that was just initialised.
            if (targetObject == null)
            {
                Debug.LogError("Target are null" + targetObject);
                distanceFloatValue.Release();
                return defaultVector3;
            }

            // Order matters. With [OwnerMovingDirection, OwnerFireDirection], an owner without a
            // movable aspect misses the first entry and uses its face direction for the second. An
            // empty array goes straight to the fallback below.
            foreach (var createObjectTargetType in objectTargetsTypes)
            {
                switch (createObjectTargetType)
                {
                    case ObjectDirectionType.OwnerMovingDirection:
                        objectPosition = GetOwnerMovingDirection(targetObject, context);
                        break;
                    case ObjectDirectionType.OwnerFireDirection:
                        objectPosition = GetOwnerFireDirection(targetObject, context);
                        break;
                    case ObjectDirectionType.OwnerSkillTargetDirection:
                        objectPosition = OwnerSkillTargetDirection(targetObject, context);
                        break;
                    case ObjectDirectionType.CastSkillDirection:
                        objectPosition = ClientTargetSkillDirection(targetObject, context);
                        break;

                    default: Debug.LogError("Don't find createObjectTargetType: " + createObjectTargetType); break;
                }

                
                // The first non-sentinel result ends the search, and the distance value is
                // released because no further helper will read it.
                if (objectPosition != defaultVector3)
                {
                    distanceFloatValue.Release();
                    return objectPosition;
                }
            }

            distanceFloatValue.Release();   
            Debug.LogError("Check evaluate object position config settings. Create object in Owner position");
            return GetOwnerPosition(targetObject);
        }

        /// <summary>
        /// A missing movable aspect counts as a miss for this entry. A zero movement direction
        /// instead falls back to the face direction, so no point is placed directly on the owner.
        /// </summary>
        private Vector3 GetOwnerMovingDirection(IGameObject targetObject, ProcessContext context)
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
                return GetOwnerFireDirection(targetObject, context);
            }
            
            return CalculatePosition(targetObject,objectPosition, context);
        }

        private Vector3 GetOwnerFireDirection(IGameObject targetObject, ProcessContext context)
        {
            var ownerFireAspect = targetObject.GetActiveAspect<IFaceDirectionAspect>();
            if (ownerFireAspect == null)
            {
                return defaultVector3;
            }

            return CalculatePosition(targetObject, ownerFireAspect.FaceDirection, context);
        }

        private Vector3 ClientTargetSkillDirection(IGameObject targetObject, ProcessContext context)
        {
            return defaultVector3;
        }

        private Vector3 OwnerSkillTargetDirection(IGameObject targetObject, ProcessContext context)
        {
            return defaultVector3;
        }

        /// <summary>
        /// ObjectPositionType chooses the base point: the collider bounds centre or the transform
        /// position plus GetOffset, or a navmesh search that ignores OffsetConfig. Any other value
        /// behaves like TargetPosition.
        /// </summary>
        private Vector3 CalculatePosition(IGameObject targetObject, Vector3 direction, ProcessContext context)
        {
            switch (ObjectPositionType)
            {
                case ObjectPositionType.TargetCenterPosition:
                    return targetObject.Collider != null ? targetObject.Collider.bounds.center + GetOffset(targetObject, direction, context) :
                        targetObject.gameObject.transform.position + GetOffset(targetObject, direction, context);
                case ObjectPositionType.TargetPosition:
                    return targetObject.gameObject.transform.position + GetOffset(targetObject, direction, context);
                case ObjectPositionType.TargetPositionByNavMesh:
                {
                    // If SkillAimTarget is set and the context holds a skill target, the search
                    // distance becomes the owner-to-target distance. A target 4 units away
                    // therefore gives a navmesh point about 4 units along the direction, whatever
                    // distance is configured.
                    if (SkillAimTarget && context.Get<IGameObject>("SkillTarget") != null && context.Get<IGameObject>("SkillTarget").transform != null)
                    {
                        var distance = Vector3.Distance(targetObject.transform.position,
                            context.Get<IGameObject>("SkillTarget").transform.position);
                        return NavMeshPosition(targetObject.gameObject.transform.position, direction, distance);
                    }
                        
                    return NavMeshPosition(targetObject.gameObject.transform.position, direction,
                        distanceFloatValue.CurrentValue);
                }
                default:
                    return targetObject.gameObject.transform.position + GetOffset(targetObject, direction, context);
            }
        }

        /// <summary>
        /// For a unit direction and distance 6, the step is 1 and the samples lie 6, 5, 4, 3, 2 and
        /// 1 units out, checked from farthest to nearest. A sample counts only if the navmesh has a
        /// point within 6 units whose horizontal drift is at most 3. When two consecutive samples
        /// count, the midpoint is sampled again and returned if that succeeds, so with 6 and 5 both
        /// valid the result lies near 5.5. If no pair qualifies, the owner's position is returned.
        /// </summary>
        private Vector3 NavMeshPosition(Vector3 targetPosition, Vector3 direction, float distance)
        {
            UnityEngine.AI.NavMeshHit navMeshHit, validNavMeshHit;
            validNavMeshHit = new UnityEngine.AI.NavMeshHit();
            navMeshHit = new UnityEngine.AI.NavMeshHit();
            var positionOffset = direction * distance;
            int navMeshStopType = 1; //walkable
            float samplingStep = positionOffset.magnitude / 6;
            int lastValidHitId = -1;
            var prevSamplePosition = Vector3.zero;
            for (int offsetIndex = 0; offsetIndex < 6; offsetIndex++)
            {
                var newTargetPositionSample =
                    targetPosition + direction * (samplingStep * (6 - offsetIndex));
                if (UnityEngine.AI.NavMesh.SamplePosition(newTargetPositionSample,
                    out navMeshHit, 6f, navMeshStopType))
                {
                    var distResult = navMeshHit.position - newTargetPositionSample;
                    distResult.y = 0;

                    if (distResult.magnitude <= 3)
                    {
                        // The condition offsetIndex - lastValidHitId <= 1 means the previous
                        // sample was also accepted. After a gap, pairing restarts from the current
                        // sample.
                        if (lastValidHitId >= 0 && offsetIndex - lastValidHitId <= 1)
                        {
                            var dist = (newTargetPositionSample - prevSamplePosition).magnitude;
                            if (dist >= samplingStep / 2)
                            {
                                if (UnityEngine.AI.NavMesh.SamplePosition(
                                    (newTargetPositionSample + prevSamplePosition) / 2,
                                    out validNavMeshHit, dist / 2, navMeshStopType))
                                {
                                    return validNavMeshHit.position;
                                }
                            }
                        }

                        lastValidHitId = offsetIndex;
                        // The snapped hit, not the raw sample, is stored, so the next midpoint
                        // lies between a raw sample and the previous navmesh point.
                        prevSamplePosition = navMeshHit.position;
                    }
                }
            }

            return targetPosition;
        }

        /// <summary>
        /// Without OffsetConfig, the offset is the direction times the distance, using the
        /// skill-target distance when SkillAimTarget applies. With OffsetConfig, the config's
        /// offset is rotated by LookRotation(direction), so its z axis points along the direction.
        /// For example, offset (0, 1, 2) with direction +X lands at (2, 1, 0) relative to the base.
        /// </summary>
        private Vector3 GetOffset(IGameObject targetObject, Vector3 direction, ProcessContext context)
        {
            if (OffsetConfig == null)
            {
                if (SkillAimTarget && context.Get<IGameObject>("SkillTarget") != null && context.Get<IGameObject>("SkillTarget").transform != null)
                {
                    var distance = Vector3.Distance(targetObject.transform.position,
                        context.Get<IGameObject>("SkillTarget").transform.position);
                    return direction * distance;
                }
                return direction * distanceFloatValue.CurrentValue;
            }

            return Quaternion.LookRotation(direction) * OffsetConfig.GetOffcet(targetObject.GameObjectConfig);
        }

        private Vector3 GetOwnerPosition(IGameObject targetObject)
        {
            return targetObject.gameObject.transform.position;
        }
    }
}
