/*
 * Scores and picks aim targets for a game object from a TargetingConfig. FindTarget and
 * FindTargets walk every health-aspect object in the current mode's container and score each with
 * GetPriority. A score above float.Epsilon counts as a candidate: FindTarget keeps the best one,
 * and FindTargets returns all of them sorted by priority, highest first. GetPriority returns -1
 * for any failed filter; otherwise it multiplies a group value by an angle falloff and a health
 * bonus, requires a raycast hit, and adds a bonus for the current target. The tutorial path scores
 * only the tutorial controller's targets, using range, angle and raycast.
 */
using ClientSideTutorials.Scripts.Tutorial;
using Core.Configs;
using Core.Configs.TargetingSystem;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using Core.Groups;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = Core.Debug;

namespace Core.TargetingSystem
{
    public static class TargetingExtensions
    {
        /// <summary>
        /// Returns null when no object scores above float.Epsilon. On ties the first target found
        /// wins, because only a strictly higher score replaces it. No currentTarget is passed, so
        /// the range stretch and last-target bonus never apply here.
        /// </summary>
        public static AimingTarget FindTarget(this TargetingConfig targetingConfig, IGameObject owner, Vector3 searchingDirection, float searchRange)
        {
            AimingTarget resultTarget = null;
            float priority = float.MinValue;

            void EnemyForEachAction(IHealthAspect anyTargeHealth)
            {
                IGameObject targetGameObject = anyTargeHealth.Owner;

                float currentTargetPriority = targetingConfig.GetPriority(owner, searchingDirection, targetGameObject, searchRange);
                if (currentTargetPriority > float.Epsilon && currentTargetPriority > priority)
                {
                    priority = currentTargetPriority;
                    float targetAngle = GunsHelper.GetAngleBetweenTargetAndFacingDirection(owner, targetGameObject, searchingDirection);

                    resultTarget = new AimingTarget(targetAngle, targetGameObject, currentTargetPriority);
                }
            }

            SharedSingletons.Game.ModeData.ObjectsContainer.ForEach<IHealthAspect>(EnemyForEachAction);
            return resultTarget;
        }

        /// <summary>
        /// Keeps every candidate above float.Epsilon instead of only the best; the list is empty
        /// when none qualify. OrderByDescending is stable, so equal priorities keep container
        /// order.
        /// </summary>
        public static List<AimingTarget> FindTargets(this TargetingConfig targetingConfig, IGameObject owner, Vector3 searchingDirection, float searchRange)
        {
            AimingTarget resultTarget = null;
            List<AimingTarget> aimingTargets = new List<AimingTarget>();

            void EnemyForEachAction(IHealthAspect anyTargeHealth)
            {
                IGameObject targetGameObject = anyTargeHealth.Owner;

                float currentTargetPriority = targetingConfig.GetPriority(owner, searchingDirection, targetGameObject, searchRange);
                if (currentTargetPriority > float.Epsilon)
                {
                    float targetAngle = GunsHelper.GetAngleBetweenTargetAndFacingDirection(owner, targetGameObject, searchingDirection);

                    resultTarget = new AimingTarget(targetAngle, targetGameObject, currentTargetPriority);
                    aimingTargets.Add(resultTarget);
                }
            }

            SharedSingletons.Game.ModeData.ObjectsContainer.ForEach<IHealthAspect>(EnemyForEachAction);
            return aimingTargets.OrderByDescending(x => x.Priority).ToList();
        }

        /// <summary>
        /// Returns null when the owner is null or has no active team aspect. Target lists keyed by
        /// the owner's own team are skipped. A score must be strictly positive, not just above
        /// float.Epsilon.
        /// </summary>
        public static AimingTarget FindTargetForTutorial(this TargetingConfig targetingConfig, IGameObject owner, Vector3 searchingDirection, float searchRange)
        {
            AimingTarget resultTarget = null;
            float priority = float.MinValue;

            ITeamAspect ownerTeam = owner?.GetActiveAspect<ITeamAspect>();
            if (ownerTeam == null)
            {
                return null;
            }

            var targets = TutorialTargetingController.Instance.GetTargets;
            foreach (var targetForTeam in targets)
            {
                if (targetForTeam.Key.Equals(ownerTeam.Team))
                {
                    continue;
                }

                foreach (var target in targetForTeam.Value)
                {
                    float currentTargetPriority = targetingConfig.GetTutorialPriority(owner, searchingDirection, target, searchRange);
                    if (currentTargetPriority > 0 && currentTargetPriority > priority)
                    {
                        priority = currentTargetPriority;
                        float targetAngle = GunsHelper.GetAngleBetweenTargetAndFacingDirection(owner, target, searchingDirection);

                        resultTarget = new AimingTarget(targetAngle, target, currentTargetPriority);
                    }
                }
            }

            return resultTarget;
        }

        /// <summary>
        /// A reduced form of GetPriority with no team, exclusion, fog, group or health checks. It
        /// starts at 1, and only the angle falloff lowers it. Example: search angle 60 and target
        /// at 15 degrees gives 1 - 15/60 = 0.75. A target exactly at 60 scores 0, which the
        /// caller's &gt; 0 check rejects.
        /// </summary>
        private static float GetTutorialPriority(this TargetingConfig targetingConfig, IGameObject owner, Vector3 searchingDirection, IGameObject target, float searchRange)
        {
            if (target.Equals(owner))
            {
                return -1;
            }

            if (MathHelper.IsPointOutsideDistance(target.Position, owner.Position, searchRange))
            {
                return -1;
            }

            float priority = 1;

            // A search angle of zero or less turns off both the angle cutoff and the falloff.
            if (targetingConfig.TargetSearchingAngle > float.Epsilon)
            {
                float angle = GunsHelper.GetAngleBetweenTargetAndFacingDirection(owner, target, searchingDirection);

                if (angle > targetingConfig.TargetSearchingAngle)
                {
                    return -1;
                }

                if (angle > float.Epsilon)
                {
                    priority *= 1 - Mathf.Clamp01(angle / targetingConfig.TargetSearchingAngle);
                }
            }

            bool isTargetRaycasted = targetingConfig.IsTargetRaycastedBySimpleRaycast(owner, target, searchRange);
            if (!isTargetRaycasted)
            {
                return -1;
            }

            return priority;
        }

        /// <summary>
        /// -1 marks rejection, and callers treat any score at or below float.Epsilon as no target.
        /// Each filter returns at its first failure, so the raycast runs only after all other
        /// checks pass.
        /// </summary>
        public static float GetPriority(this TargetingConfig targetingConfig, IGameObject owner, Vector3 searchingDirection,
                                        IGameObject target, float searchRange, IGameObject currentTarget = null)
        {
            if (target == null || owner == null)
            {
                return -1;
            }

            if (target.Equals(owner))
            {
                return -1;
            }

            // The current target gets a stretched range: range 10 with coefficient 1.5 keeps it
            // valid up to 15. The stretched value is also the raycast length.
            searchRange *= target == currentTarget ? targetingConfig.CurrentTargetSearchRangeCoefficient : 1;
            if (MathHelper.IsPointOutsideDistance(target.Position, owner.Position, searchRange))
            {
                return -1;
            }

            if (!targetingConfig.TargetingTeam.IsValidFor(owner, target))
            {
                return -1;
            }

            bool excludedCriterias = targetingConfig.IsTargetExcludedConditionsAreExecuted(owner, target);
            if (excludedCriterias)
            {
                return -1;
            }

            bool isTargetExcludedFromTag = targetingConfig.IsTargetExcludedFromTag(owner, target);
            if (isTargetExcludedFromTag)
            {
                return -1;
            }

            bool isTargetExcludedFromFog = targetingConfig.IsTargetExcludedFromFog(owner, target);
            if (isTargetExcludedFromFog)
            {
                return -1;
            }

            float priority = targetingConfig.GetGroupPriorityCoefficient(target);

            // A group value of zero or less rejects the target, so a group priority of 0 works as
            // an exclusion.
            if (priority < float.Epsilon)
            {
                return -1;
            }

            if (targetingConfig.TargetSearchingAngle > float.Epsilon)
            {
                float angle = GunsHelper.GetAngleBetweenTargetAndFacingDirection(owner, target, searchingDirection);

                if (angle > targetingConfig.TargetSearchingAngle)
                {
                    return -1;
                }

                if (angle > float.Epsilon)
                {
                    // Linear falloff toward the edge of the search cone. Example: group value 2,
                    // angle 30 and search angle 90 give 2 * (1 - 30/90) ≈ 1.33.
                    priority *= 1 - Mathf.Clamp01(angle / targetingConfig.TargetSearchingAngle);
                }
            }

            bool isTargetRaycasted = targetingConfig.IsTargetRaycastedBySimpleRaycast(owner, target, searchRange);
            if (!isTargetRaycasted)
            {
                return -1;
            }

            priority *= targetingConfig.GetHealthCoefficientForAimingTarget(target);

            if (currentTarget != null && currentTarget == target)
            {
                // Added after all multiplications, so the bonus is flat. A current target sitting
                // exactly on the cone edge (factor 0) can still score above float.Epsilon through
                // this bonus alone.
                priority += targetingConfig.LastTargetExtraCoefficient;
            }

            return priority;
        }

        /// <summary>
        /// Lower health gives a larger multiplier. Below the bottom limit the full bonus applies,
        /// above the top limit none, and between them it scales linearly. Example: limits 0.2 and
        /// 0.8 with health 0.5 give (0.8 - 0.5) / 0.6 = 0.5; with coefficient 2 the result is 1 + 2
        /// * 0.5 = 2. A target without an active health aspect gets a neutral 1.
        /// </summary>
        public static float GetHealthCoefficientForAimingTarget(this TargetingConfig targetingConfig, IGameObject target)
        {
            IHealthAspect targetHealthAspect = target.GetActiveAspect<IHealthAspect>();
            if (targetHealthAspect == null)
            {
                return 1f;
            }

            float healthPriority;

            float targetHealthPercentage = targetHealthAspect.HealthPercent;
            if (targetHealthPercentage < targetingConfig.AutoAimingHealthBottomLimit)
            {
                healthPriority = 1;
            }
            else if (targetHealthPercentage > targetingConfig.AutoAimingHealthTopLimit)
            {
                healthPriority = 0;
            }
            else
            {
                healthPriority = (targetingConfig.AutoAimingHealthTopLimit - targetHealthPercentage)
                                 / (targetingConfig.AutoAimingHealthTopLimit - targetingConfig.AutoAimingHealthBottomLimit);
            }

            return 1 + targetingConfig.AutoAimingHealthCoefficient * Mathf.Clamp(healthPriority, 0f, 1f);
        }

        /// <summary>
        /// The first matching entry in array order wins, so the order of TargetingGroupPriorities
        /// matters. Objects in none of the listed groups get NotFoundGroupPriority.
        /// </summary>
        public static float GetGroupPriorityCoefficient(this TargetingConfig targetingConfig, IGameObject target)
        {
            for (int i = 0; i < targetingConfig.TargetingGroupPriorities.Length; i++)
            {
                foreach (var t in targetingConfig.TargetingGroupPriorities[i].TargetingGroup.Groups)
                {
                    if (target.GetGroups.Contains(t))
                    {
                        return targetingConfig.TargetingGroupPriorities[i].PriorityValue;
                    }
                }
            }

            return targetingConfig.NotFoundGroupPriority;
        }

        /// <summary>
        /// Any single condition returning true excludes the target; a null or empty list excludes
        /// nothing.
        /// </summary>
        public static bool IsTargetExcludedConditionsAreExecuted(this TargetingConfig targetingConfig, IGameObject owner, IGameObject target)
        {
            if (targetingConfig.TargetingExcludingConditions != null && targetingConfig.TargetingExcludingConditions.Length > 0)
            {
                for (int i = 0; i < targetingConfig.TargetingExcludingConditions.Length; i++)
                {
                    if (targetingConfig.TargetingExcludingConditions[i].GetCondition(owner, target))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool IsTargetExcludedFromTag(this TargetingConfig targetingConfig, IGameObject owner, IGameObject target)
        {
            if (targetingConfig.ExcludedTargetingGroup == null)
            {
                return false;
            }

            foreach (TargetingGroupsConfig targetingGroup in targetingConfig.ExcludedTargetingGroup)
            {
                // A config with null Groups ends the whole check with false, so configs after it
                // are not examined.
                if (targetingGroup.Groups == null)
                {
                    return false;
                }

                foreach (ObjectGroup excludedTag in targetingGroup.Groups)
                {
                    if (target.GetGroups.Contains(excludedTag))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Applies only when ValidateFogOfWar is on. A target without an active fog aspect is never
        /// excluded; otherwise it is excluded while not visible.
        /// </summary>
        public static bool IsTargetExcludedFromFog(this TargetingConfig targetingConfig, IGameObject owner, IGameObject target)
        {
            if (!targetingConfig.ValidateFogOfWar)
            {
                return false;
            }

            var fogAspectTarget = target.GetActiveAspect<IFogOfWarActorAspect>();

            if (fogAspectTarget == null)
            {
                return false;
            }

            return !fogAspectTarget.IsVisible;
        }

        /// <summary>
        /// Unknown raycast types are logged and then count as hit, so they do not block targeting.
        /// </summary>
        public static bool IsTargetRaycastedBySimpleRaycast(this TargetingConfig targetingConfig, IGameObject owner, IGameObject target, float searchRange)
        {
            switch (targetingConfig.RaycastType)
            {
                case TargetingRaycastType.WithoutRaycast:
                    return true;

                case TargetingRaycastType.WithRaycast:
                    return SimpleRayCast(owner, target, searchRange);

                default:
                    Debug.LogError("not implemented raycastType: " + targetingConfig.RaycastType);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Casts from the owner's collider center toward the target's collider center, up to
        /// searchRange, against FireBaseMask. It succeeds only if the first hit belongs to the
        /// target's game object, so any masked collider in between blocks it. A target without a
        /// collider is logged and rejected.
        /// </summary>
        private static bool SimpleRayCast(IGameObject owner, IGameObject target, float searchRange)
        {
            if (target.Collider == null)
            {
                Debug.LogError("Target for aiming doesn't have collider!");
                return false;
            }

            Vector3 directionForCheck = (target.Collider.bounds.center - owner.Collider.bounds.center).normalized;

            bool result = Physics.Raycast(owner.Collider.bounds.center, directionForCheck, out RaycastHit hit, searchRange, SharedSingletons.ConfigsContainer.Configs.RaycastHelperConfig.FireBaseMask);

            if (result && hit.transform.gameObject.Equals(target.gameObject))
            {
                return true;
            }

            return false;
        }
    }
}
