/*
 * Turns a bridge toward the local team's capture progress while the bridge is visible through fog
 * of war. A percent change sets a destination and enables the component. Update eases toward the
 * destination and disables itself once it is within DestinationEpsilon. Capture or loss of
 * visibility disables the component. Regaining visibility snaps both values to the current capture
 * percent without rotating.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Visual.Bridges
{
    public partial class BridgeRotate : BridgeVisualBase
    {
        [SerializeField]
        private float speed;

        private float currentSpeed;
		private float currentAngle;
		private float destinationAngle;

		private const float DestinationEpsilon = 0.001f;

        [UsedImplicitly]
        private void Start()
        {
			if (!TryInitialize())
			{
				// If either aspect is missing, the handlers would dereference null, so the
				// component stays off and subscribes to nothing.
				enabled = false;
				return;
			}

			capturableAspect.OnCaptured += OnCaptured;
			capturableAspect.OnCapturablePercentChanged += OnCapturablePercentChanged;
			fogOfWarActor.OnVisibleChanged += OnVisibleChanged;
        }

		private void OnCapturablePercentChanged(float percent)
		{
			if (!fogOfWarActor.IsVisible)
			{
				enabled = false;
				return;
			}

			destinationAngle = capturableAspect.GetCapturePercentForTeam(SharedSingletons.Game.InGameUsers.LocalUser.Team);
			enabled = true;
		}

		private void OnCaptured(Team team, Aspects.CaptureAspects.ICapturableAspect capturableAspect)
		{
			enabled = false;
		}

		private void OnVisibleChanged(bool state)
		{
			if (capturableAspect.IsCaptured)
			{
				return;
			}

			currentAngle = capturableAspect.GetCapturePercent;
			destinationAngle = currentAngle;
			enabled = state;
		}

		[UsedImplicitly]
		private void Update()
		{
			if (!fogOfWarActor.IsVisible)
			{
				return;
			}

			// Example: with current 0, destination 1, speed 5 and deltaTime 0.02, Lerp(0, 1, 0.1)
			// is 0.1, so the bridge turns by rotationSpeed times 0.1 this frame.
			currentSpeed = Mathf.Lerp(currentAngle, destinationAngle, speed * Time.deltaTime);
			transform.Rotate(rotationSpeed * (currentSpeed - currentAngle));

			currentAngle = currentSpeed;

			if (Math.Abs(currentAngle - destinationAngle) < DestinationEpsilon)
			{
				enabled = false;
			}
		}
    }
}
