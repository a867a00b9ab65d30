/*
 * Drives the icon set of a capture point: team-coloured progress rings, a lock, a shield, crossed
 * swords, a power counter and a cleared image. Initialize colours the rings from the point's team,
 * hooks the capture animation and team-change events, and builds the off-canvas test. Each Update
 * picks icons from the IsForceLocked/IsForceDefended flags, visibility and the point's
 * ElementState. Visibility goes through a CanvasGroup alpha whose changes are held off for 0.5 s
 * after each switch.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using Core.Visuals;
using System;
using System.Text;

namespace Assets.Scripts.UI.Healthbars
{
    public class UICapturablePointStatusBar : UIAttachedElement
    {
        [SerializeField] private Image indicator;
        [SerializeField] private Image indicatorHoop;
        [SerializeField] private Image shield;
        [SerializeField] private Image swordsImage;
        [SerializeField] private Image lockImage;
        [SerializeField] private Text captureCounterText;
        [SerializeField] private GameObject content;
        [SerializeField] private Image clearImage;
        [SerializeField] private CanvasGroup contentCanvasGroup;

        public TeamColors[] TeamColors;

        [SerializeField] private Animator CapturePointCircleAnimator;
        [SerializeField] private GameObject hoopsObject;

        private float lastCapturePercent;
        private StringBuilder capturedStatusString = new StringBuilder();
        private bool activeContentState = true;
        private ContentAABBHelper contentAABBHelper;
        private ICapturableAspect capturablePoint;
        private IFogOfWarActorAspect fogOfWarActor;
        /// <summary>
        /// Seconds left before SetActiveContent accepts another change; Update counts it down.
        /// </summary>
        private float lockTime;

        /// <summary>
        /// Set from outside. IsForceLocked overrides the normal state display, and IsForceDefended
        /// chooses the shield over the lock while it is set.
        /// </summary>
        [HideInInspector]
        public bool IsForceLocked;
        [HideInInspector]
        public bool IsForceDefended;

        public void Initialize(ICapturableAspect newCapturablePoint, Canvas canvas)
        {
            capturablePoint = newCapturablePoint;

            SetIndicatorsColors(capturablePoint.PointTeam, null);
            capturablePoint.OnCaptured += AnimateTeamCapture;

            base.Initialize(canvas, capturablePoint.Owner.transform);
            contentAABBHelper = new ContentAABBHelper(canvas.transform as RectTransform, transform as RectTransform);

            var ownerTeamedUnit = capturablePoint.Owner.GetActiveAspect<ITeamAspect>();

            // With no team aspect the method returns before the fog-of-war lookup, so such a point
            // is never hidden for fog.
            if (ownerTeamedUnit == null)
            {
                Core.Debug.LogErrorUI("Team aspect are null while trying set team for visuals!!!");
                return;
            }

            ownerTeamedUnit.OnTeamChanged += SetIndicatorsColors;
            fogOfWarActor = newCapturablePoint.Owner.GetActiveAspect<IFogOfWarActorAspect>();
        }

        private void SetActiveContent(bool status)
        { 
            // Requests during the lock are dropped, not queued, but Update asks again each frame.
            // For example, a hide at t=0 followed by a show request at t=0.2 takes effect on the
            // first frame after t=0.5.
            if (lockTime > 0)
                return;

            if (activeContentState == status)
                return;

            contentCanvasGroup.alpha = status ? 1 : 0;
            activeContentState = status;
            lockTime = 0.5f;
        }

        private bool isUIElementsDisabled;
        private void DisableUIElements()
        {
            // Runs once, then waits until isUIElementsDisabled is cleared. Update clears it on
            // every frame with a non-empty state, so those frames start from a clean icon set. In
            // the Empty state the icons are cleared once, and a locker shown afterwards stays.
            if (isUIElementsDisabled)
                return;
            lockImage.enabled = false;
            isLockerEnabled = false;
            shield.enabled = false;
            swordsImage.enabled = false;
            captureCounterText.enabled = false;
            clearImage.enabled = false;
            isUIElementsDisabled = true;
        }


        protected override void Update()
        {
            base.Update();
            if(lockTime > 0)
                lockTime -= Time.deltaTime;

            if (IsForceLocked)
            {
                // This sets the flag, so the DisableUIElements call further down does nothing this
                // frame and the shield enabled below survives it.
                DisableUIElements();
                if (!IsForceDefended)
                {
                    // Not defended: only the lock shows and the rest of Update is skipped.
                    EnableLocker(true);
                    return;
                }
                else
                {
                    EnableShield();
                }
            }
            // A force-locked, defended point reaches here too. Off canvas or hidden by fog, the
            // content is faded out, subject to the 0.5 s lock.
            if (!contentAABBHelper.TestAABB(AnchoredPosition) || (fogOfWarActor != null && !fogOfWarActor.IsVisible))
            {
                SetActiveContent(false);
                return;
            }
            DisableUIElements();

            var elementState = capturablePoint.ElementState;
            // An Empty point stays visible only as a lock icon, and only while IsLocked is true.
            if (elementState.Equals(CapturableElementState.Empty))
            {
                SetLockerState(capturablePoint);
                if (!capturablePoint.IsLocked)
                {
                    SetActiveContent(false);
                }
                return;
            }
            isUIElementsDisabled = false;
            SetActiveContent(true);
            SetFillAmount(capturablePoint.GetCapturePercent);

            elementState = capturablePoint.ElementState;
            switch (elementState)
            {
                // Locked and FullyCaptured return before the hoops are switched back on, so only
                // their single icon shows; the other states end with the hoops visible.
                case CapturableElementState.Locked:
                    hoopsObject.SetActive(false);
                    lockImage.enabled = true;
                    return;
                case CapturableElementState.Contesting:
                    swordsImage.enabled = true;
                    break;
                case CapturableElementState.FullyCaptured:
                    hoopsObject.SetActive(false);
                    clearImage.enabled = true;
                    return;
                // Both states show the power as text (power 2 gives "x2") and hide any shield left
                // by EnableShield.
                case CapturableElementState.UnderCapturing:
                case CapturableElementState.Defending:
                    captureCounterText.enabled = true;
                    capturedStatusString.Length = 0;
                    capturedStatusString.Capacity = 0;
                    capturedStatusString.AppendFormat("x{0}", capturablePoint.CapturePower);
                    captureCounterText.text = capturedStatusString.ToString();
                    shield.enabled = false;
                    break;
            }
            hoopsObject.SetActive(true);
        }
        private void SetFillAmount(float value)
        {
            // Percents up to float.Epsilon hide both rings; 0.6 fills both to 60%.
            if (value <= float.Epsilon)
            {
                indicator.enabled = indicatorHoop.enabled = false;
                return;
            }
            indicator.enabled = indicatorHoop.enabled = true;
            indicator.fillAmount = value;
            indicatorHoop.fillAmount = value;
        }

        /// <summary>
        /// The first TeamColors entry matching the team wins, and with no match the colours stay as
        /// they were. The second parameter lets the method serve as the OnTeamChanged handler.
        /// </summary>
        private void SetIndicatorsColors(Team team, IGameObject element)
        {
            foreach (TeamColors teamColor in TeamColors)
            {
                if (teamColor.Team.Equals(team))
                {
                    indicator.color = teamColor.Color;
                    indicatorHoop.color = teamColor.Color;
                    break;
                }
            }
        }

        private void AnimateTeamCapture(Team team, ICapturableAspect capturableAspect)
        {
            // Layer -1 plays the first state named "Show", and normalized time 0 restarts it even
            // if it is already playing.
            CapturePointCircleAnimator.Play("Show", -1, 0f);
        }

        bool isLockerEnabled = false;
        void SetLockerState(ICapturableAspect capturablePoint)
        {
            EnableLocker(capturablePoint.IsLocked);
        }

        void EnableLocker(bool lockerState)
        {
            if (isLockerEnabled == lockerState)
                return;

            // This goes through the 0.5 s lock, so a locker change during the lock is applied again
            // on a later call.
            SetActiveContent(lockerState);
            // Passing false also fades the content out, and either way the fill indicator is
            // hidden.
            indicator.enabled = false;
            if (lockerState)
            {
                hoopsObject.SetActive(false);
                lockImage.enabled = true;
            }
            if (activeContentState == lockerState)
                isLockerEnabled = lockerState;
        }
        void EnableShield()
        {
            SetActiveContent(true);
            shield.enabled = true;
            lockImage.enabled = false;
        }
        protected override void Release()
        {
            // Unhooks the handlers but, unlike the base, leaves the component in place; with the
            // owner gone, this runs on every Update.
            if (capturablePoint != null)
            {
                var ownerTeamedUnit = capturablePoint.Owner.GetActiveAspect<ITeamAspect>();
                if (ownerTeamedUnit != null)
                {
                    ownerTeamedUnit.OnTeamChanged -= SetIndicatorsColors;
                }
                capturablePoint.OnCaptured -= AnimateTeamCapture;
            }
        }
    }
}
