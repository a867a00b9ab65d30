/*
 * Shows capture progress for a water bottle objective as team-coloured rings plus a battle icon.
 * Initialize applies the current WaterBottleState, subscribes to state changes and to the aspect's
 * OnRelease, pins the bar to the owner and builds the off-canvas test. State events only recolour
 * the rings; each Update reads visibility and fill from the aspect directly. Release unhooks both
 * events and raises OnNeedRelease.
 */
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.GameObjects;
using Core.Visuals;
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Common;

namespace Assets.Scripts.UI.Healthbars
{
    public class UICapturableWaterBottleStatusBar : UIAttachedElement, IAutoReleasable<UICapturableWaterBottleStatusBar>
    {
        [SerializeField] private Image indicator;
        [SerializeField] private Image indicatorHoop;
        [SerializeField] private Image swordsImage;
        [SerializeField] private GameObject content;
        [SerializeField] private GameObject hoopsObject;
        /// <summary>
        /// Last state received through OnWaterBottleStateChanged.
        /// </summary>
        public global::Scripts.Core.GameLogic.Aspects.WaterBottleState state;

        public TeamColors[] TeamColors;

        public event Action<UICapturableWaterBottleStatusBar> OnNeedRelease;

        private bool activeContentState = true;
        private ContentAABBHelper contentAABBHelper;
        private IWaterBottleAspect waterBottle;
        /// <summary>
        /// Last fill fraction computed by GetCurrentCapturedValue.
        /// </summary>
        public float currentAmount;
        private bool isUIElementsDisabled;
        private IFogOfWarActorAspect fogOfWarActor;

        public void Initialize(IWaterBottleAspect newWaterBottle, Canvas canvas)
        {
            waterBottle = newWaterBottle;

            // Applied once before subscribing, so the rings have the right colour before the first
            // change event.
            OnWaterBottleStateChanged(waterBottle.WaterBottleState);
            waterBottle.OnStateChanged += OnWaterBottleStateChanged;
            waterBottle.OnRelease += Release;

            base.Initialize(canvas, waterBottle.Owner.transform);
            contentAABBHelper = new ContentAABBHelper(canvas.transform as RectTransform, transform as RectTransform);
            fogOfWarActor = waterBottle.Owner.GetActiveAspect<IFogOfWarActorAspect>();
        }
        
        private void OnWaterBottleStateChanged(global::Scripts.Core.GameLogic.Aspects.WaterBottleState waterBottleState)
        {
            state = waterBottleState;
            // Only the two capture-progress states recolour; any other state keeps the previous
            // colours.
            switch (waterBottleState)
            {
                case global::Scripts.Core.GameLogic.Aspects.WaterBottleState.Team0CaptureProgress:
                    SetIndicatorsColors(Team.Team0);
                    break;
                case global::Scripts.Core.GameLogic.Aspects.WaterBottleState.Team1CaptureProgress:
                    SetIndicatorsColors(Team.Team1);
                    break;
            }
        }

        protected override void Update()
        {
            base.Update();

            if (!contentAABBHelper.TestAABB(AnchoredPosition) || ( fogOfWarActor != null && !fogOfWarActor.IsVisible))
            {
                SetActiveContent(false);
                return;
            }
            DisableUIElements();

            // No progress is drawn in these three states.
            if (waterBottle.WaterBottleState == global::Scripts.Core.GameLogic.Aspects.WaterBottleState.NotCaptured ||
                waterBottle.WaterBottleState == global::Scripts.Core.GameLogic.Aspects.WaterBottleState.Undefined ||
               (waterBottle.WaterBottleState == global::Scripts.Core.GameLogic.Aspects.WaterBottleState.ForceCollectible))
            {
                SetActiveContent(false);
                return;
            }
            // Clearing the flag makes the next frame's DisableUIElements hide the swords again, so
            // they show only while the state is InBattle.
            isUIElementsDisabled = false;
            SetActiveContent(true);

            SetFillAmount(GetCurrentCapturedValue());


            switch (waterBottle.WaterBottleState)
            {
                case global::Scripts.Core.GameLogic.Aspects.WaterBottleState.InBattle:
                    swordsImage.enabled = true;
                    break;
            }
            hoopsObject.SetActive(true);
        }

        private void SetFillAmount(float value)
        {
            if (value <= float.Epsilon)
            {
                indicator.enabled = indicatorHoop.enabled = false;
                return;
            }
            indicator.enabled = indicatorHoop.enabled = true;
            indicator.fillAmount = value;
            indicatorHoop.fillAmount = value;
        }

        private float GetCurrentCapturedValue()
        {
            // Progress as a 0..1 fraction: 30 of 120 gives 0.25, and 150 of 120 is clamped to 1.
            float value = Mathf.Clamp01(waterBottle.CurrentCaptureProgress / waterBottle.MaxCaptureProgress);

            currentAmount = value;
            return value;
        }

        private void SetIndicatorsColors(Team team)
        {
            // First matching entry wins; with no match the colours are left unchanged.
            foreach (TeamColors teamColor in TeamColors)
            {
                if (teamColor.Team.Equals(team))
                {
                    indicator.color = teamColor.Color;
                    indicatorHoop.color = teamColor.Color;
                    return;
                }
            }
        }

        protected override void Release()
        {
            // Reached both from the aspect's OnRelease and from base Update once the owner is
            // gone; the ?. skips the raise when nobody listens.
            if (waterBottle != null)
            {
                waterBottle.OnStateChanged -= OnWaterBottleStateChanged;
                waterBottle.OnRelease -= Release;
            }
            OnNeedRelease?.Invoke(this);
        }

        private void SetActiveContent(bool status)
        {
            // activeContentState starts true, so a first call with true leaves content untouched.
            if (activeContentState == status)
                return;
            content.SetActive(status);
            activeContentState = status;
        }

        private void DisableUIElements()
        {
            if (isUIElementsDisabled)
                return;
            swordsImage.enabled = false;
            isUIElementsDisabled = true;
        }
    }
}
