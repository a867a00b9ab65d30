/*
 * Plays particle and audio effects on a bridge while its capture progress changes and it is
 * visible through fog of war. The Enabled property ties the component's enabled flag to starting
 * or stopping every particle system and both audio sources. A percent change sets a destination
 * and turns the effects on. Update eases a tracked value toward that destination and turns the
 * effects off within DestinationEpsilon. A capture while the bridge is visible hides it and shows
 * the explosion object. A bridge already captured when it becomes visible is hidden without the
 * explosion.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CaptureAspects;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Visual.Bridges
{
    public class BridgeWithFX : BridgeVisualBase
    {
        [SerializeField]
        private float speed;

        [SerializeField]
        private ParticleSystem[] particles;

		private float currentValue;
		private float destinationValue;

		[SerializeField]
		private GameObject bridgeObject;
		[SerializeField]
		private GameObject FxExplosion;

		private const float NecessaryCapturePercent = 0.98f;
		private const float DestinationEpsilon = 0.001f;

		[SerializeField]
		private AudioSource pipesSource;
		[SerializeField]
		private AudioSource steamSource;

		private bool Enabled
		{
			get { return enabled; }
			set
			{
				// The early return avoids restarting particles and sounds that are already
				// playing.
				if (enabled == value)
				{
					return;
				}

				// The audio sources are started or stopped once per particle system, so an empty
				// particles array leaves the sounds untouched.
				foreach (var particle in particles)
				{
					if (value)
					{
						particle.Play();
						pipesSource.Play();
						steamSource.Play();
					}
					else
					{
						particle.Stop();
						pipesSource.Stop();
						steamSource.Stop();
					}

				}

				enabled = value;
			}
		}

        [UsedImplicitly]
        private void Start()
        {
			// Starting off means a failed initialization leaves the effects stopped and Update
			// disabled.
			Enabled = false;

			if (!TryInitialize())
			{
				return;
			}

	        Enabled = fogOfWarActor.IsVisible;

			capturableAspect.OnCaptured += OnCaptured;
			capturableAspect.OnCapturablePercentChanged += OnCapturablePercentChanged;
			fogOfWarActor.OnVisibleChanged += OnVisibleChanged;

			// A bridge captured before this started, with the local team above 98%, begins hidden.
			if (capturableAspect.IsCaptured && capturableAspect.GetCapturePercentForTeam(SharedSingletons.Game.InGameUsers.LocalUser.Team) > NecessaryCapturePercent)
			{
				bridgeObject.SetActive(false);
			}
        }

        private void OnCapturablePercentChanged(float percent)
        {
	        if (!fogOfWarActor.IsVisible)
	        {
		        Enabled = false;
				return;
	        }

	        destinationValue = percent;
            Enabled = true;
        }

        private void OnCaptured(Team team, ICapturableAspect capturableAspect)
        {
	        if (fogOfWarActor.IsVisible)
	        {
		        bridgeObject.SetActive(false);
		        FxExplosion.SetActive(true);
	        }
            Enabled = false;
        }

		private void OnVisibleChanged(bool state)
		{
			if (capturableAspect.IsCaptured)
			{
				if (state)
				{
					bridgeObject.SetActive(false);
				}
				return;
			}

			currentValue = capturableAspect.GetCapturePercent;
			destinationValue = currentValue;

			if (!state)
			{
				Enabled = false;
			}
		}

		[UsedImplicitly]
        private void Update()
        {
			if (!fogOfWarActor.IsVisible)
                return;

			currentValue = Mathf.Lerp(currentValue, destinationValue, speed * Time.deltaTime);

			if (Math.Abs(currentValue - destinationValue) < DestinationEpsilon)
			{
				Enabled = false;
			}
		}
    }
}
