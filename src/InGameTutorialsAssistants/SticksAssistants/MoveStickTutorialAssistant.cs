/*
 * Movement-stick tutorial hint. Once battle preparation ends, the hint is shown while the local
 * unit stands still and is not near a capture point it could take. While the hint stays shown,
 * checks repeat every 0.3 s. After a release, after movement, or near such a point, the next check
 * waits maxWaitTime seconds. The preparation flag follows the game's time controller through its
 * OnPreparingValueChanged event, subscribed in AwakeElement and removed in OnDestroy.
 */
using Core;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Data;
using Core.GameLogic.GameObjects;
using static Core.SharedSingletons;
using JetBrains.Annotations;
using UnityEngine;

namespace InGameTutorialsAssistants.SticksAssistants
{
    
    public class MoveStickTutorialAssistant : TutorialSticksAssistantShared
    {
        [SerializeField] private float maxWaitTime = 5;

        private const float UpdateDelay = .3f;
        /// <summary>
        /// Wait added to lastPressTime before the next check, switching between UpdateDelay and
        /// maxWaitTime. It starts at 0, so the first check after preparation runs right away.
        /// </summary>
        private float updateOffset;

        private bool isPreparingToBattle = true;
        private CapturablePointAspect[] points;

        private Team userTeam;
        
        public override void AwakeElement()
        {
            var time = Game.InGameTime;
            if (time == null)
            {
                Core.Debug.LogError("Can't find time controll!!!");
                // Without a time controller, preparation is treated as over and the hint logic
                // runs immediately.
                isPreparingToBattle = false;
            }
            else
            {
                time.OnPreparingValueChanged += OnPreparingValueChanged;
                OnPreparingValueChanged(time.IsPreparingToBattle);
            }
            // The hint starts visible only outside preparation.
            targetObject.SetActive(!isPreparingToBattle);
        }

        private void OnPreparingValueChanged(bool value)
        {
            isPreparingToBattle = value;
        }

        protected override void UpdateLogic()
        {
            if (isPreparingToBattle)
                return;
            
            // For example, after the unit is seen moving, lastPressTime is now and the offset is
            // 5, so the next check comes 5 s later. After the hint is shown, the next check comes
            // 0.3 s later.
            if (lastPressTime + updateOffset < Time.time)
            {

                // Points and the user's team are fetched lazily and retried each check until
                // found.
                if (points == null)
                {
                    points = Game?.ModeData?.CapturablePointsAspects;
                }
                if (userTeam == Team.None)
                {
                    var user = Game?.InGameUsers?.LocalUser;
                    if (user != null)
                    {
                        userTeam = user.Team;
                    }
                }
                var unit = Game.InGameUsers.LocalUser?.UserObject?.GetUserControlledUnit();
                
                if (unit == null || unit.IsDestroyed)
                {
                    targetObject.SetActive(false);
                    return;
                }

                var movableAspect = unit.GetActiveAspect<IMovableAspect>();
                // A missing movable aspect or a moving unit hides the hint and postpones the next
                // check by maxWaitTime.
                if (movableAspect == null || movableAspect.IsMoving)
                {
                    targetObject.SetActive(false);
                    lastPressTime = Time.time;
                    updateOffset = maxWaitTime;
                    return;
                }
                
                // Within 5 units of an unlocked point that is uncaptured or belongs to another
                // team, the hint is hidden and checks are postponed as for movement. Points
                // already held by the user's team and locked points do not suppress the hint.
                if (userTeam != Team.None && points != null)
                {
                    foreach (var point in points)
                    {
                        var dist = Vector3.Distance(point.Owner.Position, unit.Position);
                        if (dist < 5f)
                        {
                            if (!point.IsCaptured || point.PointTeam != userTeam)
                            {
                                if (!point.IsLocked)
                                {
                                    targetObject.SetActive(false);
                                    lastPressTime = Time.time;
                                    updateOffset = maxWaitTime;
                                    return;
                                }
                            }
                        }

                    }
                }

                // Nothing suppressed the hint, so it is shown and rechecked after UpdateDelay.
                targetObject.SetActive(true);
                lastPressTime = Time.time;
                updateOffset = UpdateDelay;
            }
        }

        public override void OnJoystickUp()
        {
            base.OnJoystickUp();
            // After a release, the next check waits the full maxWaitTime; the base call records
            // the release time.
            updateOffset = maxWaitTime;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            var time = Game.InGameTime;
            if (time != null)
            {
                time.OnPreparingValueChanged -= OnPreparingValueChanged;
            }
        }
    }
}
