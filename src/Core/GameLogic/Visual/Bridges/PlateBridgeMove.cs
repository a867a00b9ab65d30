/*
 * Slides a bridge plate from its start position along moveDistance in proportion to the local
 * team's capture percent. A looping sound plays while it moves, and a one-time finish sound plays
 * on capture. A percent change recomputes the destination, using the full distance once captured,
 * and enables Update. Update lerps toward the destination and disables itself on arrival. While
 * fog of war hides the plate, the component is off and the sound stopped. Becoming visible snaps
 * the plate to its destination.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CaptureAspects;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Visual.Bridges
{
    public partial class PlateBridgeMove : BridgeVisualBase
    {
        [SerializeField]
        private float speed = 2f;

        private bool isEnded;

		[SerializeField]
		private AudioClip rotateLoop;
		[SerializeField]
		private AudioClip finishClip;

		private AudioSource selfSource;

		[UsedImplicitly]
		private void Awake()
		{
			selfSource = gameObject.GetComponent<AudioSource>();
		}

        [UsedImplicitly]
        private void Start()
        {
			if (!TryInitialize())
			{
				enabled = false;
				selfSource.Stop();
				return;
			}

			startPosition = transform.position;

			capturableAspect.OnCapturablePercentChanged += OnCapturablePercentChanged;
			capturableAspect.OnCaptured += OnCaptured;

            OnCapturablePercentChanged(capturableAspect.GetCapturePercent);

			fogOfWarActor.OnVisibleChanged += OnVisibleChanged;

			// Puts the plate at the current progress immediately, so it starts in place rather
			// than animating from the start position.
			transform.position = startPosition + moveDistance * capturableAspect.GetCapturePercentForTeam(SharedSingletons.Game.InGameUsers.LocalUser.Team);
        }

	    private void OnCaptured(Team team, ICapturableAspect capturableAspect)
	    {
		    FinishPlaySound();
	    }

	    private void OnCapturablePercentChanged(float percent)
		{
			if (!fogOfWarActor.IsVisible)
			{
				enabled = false;
				selfSource.Stop();
				return;
			}

			// The 0.01 threshold keeps the loop silent for negligible progress, and isEnded blocks
			// the loop after the finish clip has started.
			if (!isEnded && percent > 0.01f)
				{
					selfSource.loop = true;
					selfSource.clip = rotateLoop;

					if (!selfSource.isPlaying)
					{
						selfSource.Play();
					}
				}

				destinationPosition = startPosition + moveDistance * (capturableAspect.IsCaptured ? 1 : capturableAspect.GetCapturePercentForTeam(SharedSingletons.Game.InGameUsers.LocalUser.Team));
				enabled = true;

				if (percent < 0.01f)
				{
					selfSource.Stop();
				}
			}

		private void OnVisibleChanged(bool state)
		{
			if (state)
			{
				OnCapturablePercentChanged(capturableAspect.GetCapturePercent);
				transform.position = destinationPosition;
			}
			enabled = state;
		}

        [UsedImplicitly]
        private void Update()
        {
	        if (!fogOfWarActor.IsVisible)
		        return;

            transform.position = Vector3.Lerp(transform.position, destinationPosition, Time.deltaTime * speed );
	        if (transform.position.Equals(destinationPosition))
	        {
		        enabled = false;
	        }
        }

	    private void FinishPlaySound()
	    {
			if (!isEnded)
			{
				isEnded = true;
				selfSource.loop = false;
				selfSource.clip = finishClip;
				selfSource.Play();
			}
		}
    }
}
