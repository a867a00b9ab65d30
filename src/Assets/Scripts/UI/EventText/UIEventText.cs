/*
 * A pooled floating label that follows a world position on the canvas. Each frame it drifts by a
 * speed, which gravity can pull down. It fades out over its last fadeTime seconds and raises
 * OnNeedRelease when its time ends or it is disabled. Initialize binds the canvas once, SetupText
 * copies a settings object before each Show, and Show restarts the ShowAsync coroutine that moves
 * and times the label.
 */
using System;
using System.Collections;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Effects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.EventText
{
	public partial class UIEventText : MonoBehaviour, IAutoReleasable<UIEventText>
	{
		/// <summary>
		/// Added to offset once per frame, not scaled by deltaTime, so it is in canvas units per
		/// frame.
		/// </summary>
		private Vector2 speed = new Vector2(0, 1f);
		private Vector2 offset = Vector2.zero;
		private Vector2 screenPositionOffset = Vector2.zero;

		private float duration = 2f;
		private float fadeTime = 0.5f;

		[SerializeField, UsedImplicitly]
		private Text label;

		[SerializeField]
		private Outline outline;

		[SerializeField]
		private float gravityPower = 3f;

		private RectTransform rectTransform;

		private bool useGravity;
		private bool isFadeStarted;

		private CanvasPositioningHelper positioningHelper;
		private Vector2 lastAnchorPosition;

		public event Action<UIEventText> OnNeedRelease;
		private Coroutine showingCoroutine;


		public void Initialize(Canvas canvas)
		{
			rectTransform = transform as RectTransform;
			positioningHelper = new CanvasPositioningHelper(canvas, Vector3.zero);
		}

		public void SetupText(UITextSettings textSettings)
		{
			label.fontSize = textSettings.fontSize;
			label.color = textSettings.fontColor;
			// Only x and y of the settings' Vector3 speed are used.
			speed = new Vector2(textSettings.speed.x, textSettings.speed.y);
			duration = textSettings.duration;
			useGravity = textSettings.useGravity;
			fadeTime = textSettings.fadeTime;
			screenPositionOffset = textSettings.screenPositionOffset;
		}

		public void SetupColor(Color color)
		{
			label.color = color;
		}

		public void SetupOutlineColor(Color color)
		{
			outline.effectColor = color;
		}

		public void Show(string message, Vector3 position)
		{
			label.text = message;

			offset = Vector2.zero;
			scenePosition = position;

			// Stops the previous run and its fade on a reused label; setting showingCoroutine
			// again lets Release fire for this run.
			StopAllCoroutines();
			showingCoroutine = StartCoroutine(ShowAsync());

			positioningHelper.ResetStartPosition(position);

			// Only at quality level 0 is the outline turned off, and only for messages with no
			// letters, such as "-25".
			if (outline != null && QualitySettings.GetQualityLevel() == 0)
			{
				outline.enabled = HasLetters(message);
			}

			UpdatePosition();
		}

		private static bool HasLetters(string message)
		{
			bool hasLetters = false;

			for (int i = 0; i < message.Length; i++)
			{
				if (Char.IsLetter(message[i]))
				{
					hasLetters = true;
					break;
				}
			}

			return hasLetters;
		}

		private void UpdatePosition()
		{
			// Recomputed each frame from the world position, so the label stays attached to its
			// point while offset adds the drift.
			rectTransform.anchoredPosition = positioningHelper.GetCanvasAnchorPosition(scenePosition) + offset + screenPositionOffset;
		}

		private IEnumerator ShowAsync()
		{
			isFadeStarted = false;

			float currentTime = 0;
			while (currentTime < duration)
			{
				yield return null;

				// The fade starts on the first frame where elapsed time reaches duration -
				// fadeTime: with 2 and 0.5, at 1.5 seconds.
				if (currentTime >= duration - fadeTime && !isFadeStarted)
				{
					StartCoroutine(UIEffects.Hide(label, fadeTime));
					isFadeStarted = true;
				}

				currentTime += Time.deltaTime;

				if (useGravity)
				{
					// Lowers the y speed by gravityPower per second, so upward-moving text slows
					// down and then falls.
					speed += Vector2.down * Time.deltaTime * gravityPower;
				}

				offset += speed;

				UpdatePosition();
			}

			Release();
		}

		/// <summary>
		/// Releases a label that is deactivated mid-flight, so the pool still gets it back.
		/// </summary>
		[UsedImplicitly]
		protected void OnDisable()
		{
			Release();
		}

		private void Release()
		{
			// The null check makes Release fire at most once per Show, even if OnDisable runs
			// after ShowAsync has finished.
			if (showingCoroutine == null)
			{
				return;
			}

			showingCoroutine = null;

			if (OnNeedRelease != null)
			{
				OnNeedRelease(this);
			}
		}
	}
}
