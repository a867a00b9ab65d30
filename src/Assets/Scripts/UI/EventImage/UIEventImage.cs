/*
 * Flies a UI image from a world point to a destination along an arched path, fading it in at the
 * start and out near the end, then raises OnNeedRelease on arrival. ShowAndMove anchors the image,
 * nudges it to a random point on a circle and calls SetUpValues, which resets per-flight state and
 * starts ShowImage; MoveAsync then calls ChangeUIPosition once per frame. ChangeUIPosition moves a
 * straight-line virtualVector toward the destination and adds a sine-shaped side offset, and it
 * may start HideImage and ramp up speed. Initialize must run once first, and SetupImage before
 * each flight to supply radius, speeds and flags.
 */
#pragma warning disable 0649
using System;
using System.Collections;
using Assets.Scripts.UI.Common;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.EventImage
{
	public partial class UIEventImage : MonoBehaviour, IAutoReleasable<UIEventImage>
	{
		[UsedImplicitly, SerializeField]
		private Image selfImage;

		/// <summary>
		/// Divides the flight length to scale the arch, so a 1200-unit flight gives
		/// maxOffsetDistance 2, which is then multiplied by offsetVectorCoefficient.
		/// </summary>
		private const float ARCH_OFFSET_VALUE = 600f;

		private RectTransform	rectTransform;

		private CanvasPositioningHelper positioningHelper;

		private float	startOffsetRadius;

		/// <summary>
		/// Set to -1 for isMine so the horizontal part of the arch bulges the other way.
		/// </summary>
		private int		xMoveOffsetCoefficient = 1;

		private float	maxDistance;

		private bool	isArriveToPosition;
		private float	currentDegree;

		private Vector3 rotatingVector = Vector3.one;

		private Vector2		offsetVectorCoefficient;
		private float		speedIncreaseCoefficient;

		private bool		isNeedToRotate;

		private float		angleStep;

		private float		speed;
		private float		maxOffsetDistance;

		private Color imageColor;
		private Vector2	fadeVector;
		private float fadeMaxOffset;

		private delegate void DelegateMethod();
		private DelegateMethod rotatingMethod;

		private float	offset;
		private bool	isFadeStart;
		private bool	isSpeedIncreased;
		private float	speedIncreasePercentage;
		private float	speedIncreaseStep;
		private float	TEMPCONST;

		private float	maxSpeed;

		public event Action<UIEventImage> OnNeedRelease;
		
		public void Initialize(Canvas canvas)
		{
			rectTransform = transform as RectTransform;
			positioningHelper = new CanvasPositioningHelper(canvas, Vector3.zero);
		}

		public void SetupImage(UIImageSettings imageSettings)
		{
			startOffsetRadius = imageSettings.startRadiusOffset;
			offsetVectorCoefficient = imageSettings.offsetVectorCoefficient;

			speed = imageSettings.minSpeed;
			maxSpeed = imageSettings.maxSpeed;

			imageColor = selfImage.color;

			fadeMaxOffset = 1 - fadeVector.y;

			isNeedToRotate = imageSettings.isNeedToRotate;

			speedIncreasePercentage = imageSettings.speedStartIncreasePercant;
			speedIncreaseStep = imageSettings.speedIncreaseStep;
			speedIncreaseCoefficient = imageSettings.speedIncreaseCoefficient;
		}
		
		private void SetWorldPosition(Vector3 position)
		{
			rectTransform.anchoredPosition = positioningHelper.GetCanvasAnchorPosition(position);
		}


		private Vector3 GeneratePointOnCircle()
		{
			// The int overload of Random.Range gives whole degrees 0 to 359, which are then
			// converted to radians.
			float angle = UnityEngine.Random.Range(0, 360) * Mathf.PI / 180f;

			return  new Vector3(Mathf.Cos(angle) * startOffsetRadius, Mathf.Sin(angle) * startOffsetRadius, 0f);
		}

		public void ShowAndMove(Vector3 position, Vector2 newDestinationPosition, bool isMine)
		{
			// Stops the previous flight and fades of a reused instance before the new flight
			// starts.
			StopAllCoroutines();
			SetWorldPosition(position);

			destinationPosition = newDestinationPosition;

			// The circle offset is added after anchoring, and SetUpValues then takes this shifted
			// position as the start of the path.
			rectTransform.position = rectTransform.position + GeneratePointOnCircle();
			SetUpValues(isMine);

			StartCoroutine(MoveAsync());
		}

		private void SetUpValues(bool isMine)
		{
			xMoveOffsetCoefficient = (isMine) ? -1 : 1;
			
			virtualVector = rectTransform.position;
			offsetVector = Vector2.zero;

			if (isNeedToRotate)
			{
				if (isMine)
				{
					// Mirrors the image horizontally for isMine, matching the mirrored arch.
					rectTransform.localScale = new Vector3(-1, 1, 1);
					rotatingMethod = LeftRotating;
				}
				else
				{
					rectTransform.localScale = new Vector3(1, 1, 1);
					rotatingMethod = RightRotating;
				}
			}
			else
			{
				rotatingMethod = DontRotate;
			}


			isArriveToPosition = false;
			// maxDistance is the denominator for Degree and DistancePercantage, so it must be set
			// before ShowImage starts and before the first ChangeUIPosition.
			maxDistance = Vector3.Distance(rectTransform.position, destinationPosition);

			isFadeStart = false;
			isSpeedIncreased = false;
			maxOffsetDistance = maxDistance / ARCH_OFFSET_VALUE;

			StartCoroutine(ShowImage());
		}

		private void ChangeUIPosition()
		{
			virtualVector = Vector3.MoveTowards(virtualVector, destinationPosition, speed * Time.deltaTime);

			// On arrival it returns before the offset is applied, so the image keeps last frame's
			// position, and MoveAsync then releases it.
			if (virtualVector == destinationPosition)
			{
				isArriveToPosition = true;
				return;
			}

			// The isFadeStart flag makes the fade-out start only once, on the first frame where
			// the travelled fraction passes fadeVector.y.
			if (isFadeStart == false && DistancePercantage() > fadeVector.y)
			{
				StartCoroutine(HideImage());
				isFadeStart = true;
			}

			currentDegree = Degree(Vector3.Distance(virtualVector, destinationPosition));

			rotatingMethod();

			// Degree goes from 0 to 180 over the flight, so the sine is 0 at both ends and 1 at
			// the midpoint, which gives the arch.
			offset = Mathf.Sin(currentDegree* Mathf.PI / 180f);
			offsetVector.x = offset * xMoveOffsetCoefficient * offsetVectorCoefficient.x * maxOffsetDistance;
			offsetVector.y = offset * offsetVectorCoefficient.y  * maxOffsetDistance;

			IncreaseSpeed();

			rectTransform.position = virtualVector + offsetVector;
		}

		/// <summary>
		/// Maps progress to 0 to 180 degrees: for maxDistance 1000 and 250 left, (1000 - 250) /
		/// 1000 * 180 = 135.
		/// </summary>
		private float Degree(float currentDistance)
		{
			return ((maxDistance - currentDistance) / maxDistance) * 180f;
		}

		private float DistancePercantage()
		{
			// Fraction of the path already travelled, from 0 at the start to 1 at the destination.
			return 1.0f - Vector3.Distance(virtualVector, destinationPosition) / maxDistance;
		}

		private IEnumerator MoveAsync()
		{
			while (isArriveToPosition == false)
			{
				// Yields first, so the first step happens on the frame after ShowAndMove.
				yield return null;
				ChangeUIPosition();
			}

			if (OnNeedRelease != null)
			{
				OnNeedRelease(this);
			}
		}

		private void IncreaseSpeed()
		{
			if (isSpeedIncreased)
				return;

			float distance = DistancePercantage();

			if (distance > speedIncreasePercentage)
			{
				if (this.speed < maxSpeed)
				{
					// The step grows every frame, so speed rises faster and faster until it
					// reaches maxSpeed. Speed is then clamped and isSpeedIncreased stops further
					// checks.
					speedIncreaseStep += speedIncreaseCoefficient * TEMPCONST * Time.deltaTime;
					this.speed += speedIncreaseStep * Time.deltaTime;
				}
				else
				{
					speed = maxSpeed;
					isSpeedIncreased = true;
				}
			}
		}

		private IEnumerator ShowImage()
		{
			float percent = DistancePercantage();
			while (percent < fadeVector.x)
			{
				percent = DistancePercantage();
				// Alpha rises linearly to 1 as progress reaches fadeVector.x: with 0.2 and a
				// progress of 0.1, alpha is 1 - 0.1 / 0.2 = 0.5.
				imageColor.a = 1 - (fadeVector.x - percent) / fadeVector.x;
				selfImage.color = imageColor;

				yield return null;
			}

			imageColor.a = 1.0f;
			selfImage.color = imageColor;
		}

		private IEnumerator HideImage()
		{
			StopCoroutine(ShowImage());

			float percent = DistancePercantage();
			while (percent < 1.0f)
			{
				percent = DistancePercantage();
				// Scales the remaining fraction by fadeMaxOffset, so alpha is 1 when progress
				// equals fadeVector.y and 0 on arrival: with y 0.8 and progress 0.9, 0.1 / 0.2 =
				// 0.5.
				imageColor.a = (1.0f - percent) / fadeMaxOffset;
				selfImage.color = imageColor;

				yield return null;
			}
		}
		
		/// <summary>
		/// No-op target so ChangeUIPosition can call rotatingMethod every frame without a check.
		/// </summary>
		private void DontRotate()
		{
			
		}
#pragma warning disable 0414
		private void RightRotating()
		{
			Debug.LogError("REMOVED");
		}
#pragma warning restore 0414
		private void LeftRotating()
		{
			Debug.LogError("REMOVED");
		}
	}
}
