/*
 * Shows a capture progress ring and power counter above a capturable bridge. Initialize binds the
 * capture aspect, looks up an optional fog-of-war aspect, pins the bar to the owner and builds a
 * ContentAABBHelper. Each Update hides the content when the bridge is empty, captured, fogged or
 * off canvas, and otherwise refreshes fill and counter. Release raises OnNeedRelease instead of
 * destroying the component.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Aspects;
using System;
using System.Text;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Common;

namespace Assets.Scripts.UI.Healthbars
{
    public class UICapturableBridgeStatusBar : UIAttachedElement, IAutoReleasable<UICapturableBridgeStatusBar>
    {
        [SerializeField] private Image      indicator;
        [SerializeField] private Image      indicatorHoop;
        [SerializeField] private Text       captureCounterText;
        [SerializeField] private GameObject content;

        public event Action<UICapturableBridgeStatusBar> OnNeedRelease;

        private ContentAABBHelper contentAABBHelper;
        private ICapturableAspect    capturableBridge;
        private IFogOfWarActorAspect fogOfWarActor;
        private StringBuilder     capturedStatusString = new StringBuilder();

        private void Awake()
        {
            indicator.color = Color.white;
            indicatorHoop.color = Color.white;
        }

        public void Initialize(ICapturableAspect newCapturableBridge, Canvas canvas)
        {
            capturableBridge = newCapturableBridge;
            fogOfWarActor = newCapturableBridge.Owner.GetActiveAspect<IFogOfWarActorAspect>();
            base.Initialize(canvas, capturableBridge.Owner.transform);
            // The bar's own sizeDelta becomes the fixed size of the box tested against the canvas
            // each frame.
            contentAABBHelper = new ContentAABBHelper(canvas.transform as RectTransform, transform as RectTransform);
        }

        private void SetActiveContent(bool status)
        {
            content.SetActive(status);
        }

        private bool GetActiveContent()
        {
            return content.activeSelf;
        }

        protected override void Update()
        {
            // While the owner is gone, this calls Release, and so raises OnNeedRelease, on every
            // frame until something takes the bar away.
            base.Update();

            if (capturableBridge == null)
                return;

            if (capturableBridge.ElementState.Equals(CapturableElementState.Empty) || capturableBridge.IsCaptured)
            {
                SetActiveContent(false);
                return;
            }

            if (fogOfWarActor != null && !fogOfWarActor.IsVisible)
            {
                SetActiveContent(false);
                return;
            }

            bool inScreen = contentAABBHelper.TestAABB(AnchoredPosition);
            if (GetActiveContent() != inScreen)
            {
                SetActiveContent(inScreen);
            }

            // Off-canvas bars skip the fill and text work below.
            if (!inScreen)
                return;

            SetFillAmount(capturableBridge.GetCapturePercent);

            // Zero power hides the counter; otherwise the text is "x" followed by the power, so a
            // power of 3 shows "x3".
            if (Math.Abs(capturableBridge.CapturePower) > Mathf.Epsilon)
            {
                captureCounterText.enabled = true;
                capturedStatusString.Length = 0;
                capturedStatusString.Capacity = 0;
                capturedStatusString.AppendFormat("x{0}", capturableBridge.CapturePower);

                captureCounterText.text = capturedStatusString.ToString();
            }
            else
            {
                captureCounterText.enabled = false;
            }
        }

        private void SetFillAmount(float value)
        {
            // A percent up to float.Epsilon, such as 0, hides both rings instead of drawing an
            // empty fill; 0.25 draws both a quarter full.
            if (value <= float.Epsilon)
            {
                indicator.enabled = indicatorHoop.enabled = false;
                return;
            }
            indicator.enabled = indicatorHoop.enabled = true;
            indicator.fillAmount = value;
            indicatorHoop.fillAmount = value;
        }

        protected override void Release()
        {
            // Overrides the base Destroy(this), so whoever listens to OnNeedRelease decides what
            // happens to the bar.
            OnNeedRelease.SafeInvoke(this);
        }
    }
}
