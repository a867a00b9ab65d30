/*
 * Fire-stick tutorial hint. Once the stick has been left alone for maxWaitTime seconds, it checks
 * every half second whether a visible target with health is inside the active gun's target search
 * range, ignoring barrels and allies. On the first such target a fire cloud appears with the hint.
 * After that, the hint reappears only once targets have stayed in range without a stick press for
 * longer than timeNotFireToShow. The cloud flag is static and therefore shared by all instances.
 */
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Data;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using Core.Groups;
using Core.Helpers;
using static Core.SharedSingletons;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;

namespace InGameTutorialsAssistants.SticksAssistants
{
    public class AttackStickTutorialAssistant : TutorialSticksAssistantShared
    {
        #region ConfigVariables

        [SerializeField] private float maxWaitTime = 5;
        [SerializeField] private float timeNotFireToShow = 2;
        [SerializeField] private GameObject fireCloudObject;
        #endregion
        
        private const float CheckDelay = .5f;
        private float lastCheckTime;
        private static bool isFireCloudShowed;
        private float currentNotShowFireTime;

        /// <summary>
        /// Re-arms the fire cloud only for players whose current level is 0; at other levels the
        /// static flag keeps its earlier value.
        /// </summary>
        public override void AwakeElement()
        {
            if (PlayFabUserInfoCtrl.currentLevel == 0)
                isFireCloudShowed = false;
            
        }
        
        protected override void UpdateLogic()
        {
            
            // lastPressTime starts at float.MinValue in the base, so before the first release this
            // wait has already elapsed.
            if (lastPressTime + maxWaitTime > Time.time)
                return;
            
            if (lastCheckTime > Time.time)
                return;
            
            // Throttles the search to one run per CheckDelay.
            lastCheckTime = Time.time + CheckDelay;
            
            var unit = Game.InGameUsers.LocalUser?.UserObject?.GetUserControlledUnit();
            if (unit == null || unit.IsDestroyed)
            {
                targetObject.SetActive(false);
                return;
            }

            var gunController = unit.GetActiveAspect<IFireControlAspect>();
            // Without an active gun the hint keeps its current state.
            if (gunController?.ActiveGun == null)
                return;
            
            var maxDistanceToTarget = gunController.ActiveGun.TargetSearchRange.CurrentValue;
            
            bool isTargetFinded = false;

            Game.ModeData.ObjectsContainer.ForEach<IHealthAspect>(aspect =>
            {
                if (isTargetFinded)
                    return;

                if (aspect.Owner.GetGroups.Contains(ObjectGroup.Barrel))
                    return;

                if (MathHelper.IsPointOutsideDistance(unit.Position, aspect.Owner.Position, maxDistanceToTarget))
                    return;
                
                if (TeamRelations.Allied.IsValidFor(unit, aspect.Owner))
                    return;

                var visibleAspect = aspect.Owner?.GetActiveAspect<IFogOfWarActorAspect>();
                if (visibleAspect != null)
                {
                    if (visibleAspect.IsVisible)
                        isTargetFinded = true;
                }
            });

            if (isTargetFinded)
            {
                if (!isFireCloudShowed)
                {
                    isFireCloudShowed = true;
                    fireCloudObject.gameObject.SetActive(true);
                    targetObject.SetActive(true);
                    return;
                }

                // The counter grows by 0.5 per check while a target stays in range. With
                // timeNotFireToShow at 2, the check that sees 2.5 shows the hint, which is the
                // sixth consecutive check, about 2.5 s after the first.
                if (currentNotShowFireTime > timeNotFireToShow)
                {
                    targetObject.SetActive(true);

                }
                
                currentNotShowFireTime += CheckDelay;

            }
            else
            {
                // Losing every target resets the no-fire counter and hides the hint.
                currentNotShowFireTime = 0;
                targetObject.SetActive(false);
            }
        }

        public override void OnJoystickUp()
        {
            base.OnJoystickUp();
            // Releasing the stick restarts the no-fire counter, so the hint waits another full
            // period.
            currentNotShowFireTime = 0;
        }

        public override void OnJoystickDown()
        {
            base.OnJoystickDown();
            // Pressing the stick marks the cloud as seen for all instances and hides it; the base
            // call hides the hint.
            isFireCloudShowed = true;
            fireCloudObject.gameObject.SetActive(false);
        }
    }
}
