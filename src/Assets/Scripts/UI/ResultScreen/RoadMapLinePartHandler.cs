/*
 * Drives one segment of the experience road map, an Animator clip whose normalized time maps onto
 * a row of level points that each carry a tilePartAnimationProgress mark.
 * ConfigureLevelPointsFromLevel numbers the points with consecutive levels and spawns an item
 * handler under each. ShowExperienceProgress seeks the frozen clip to the player's position, and
 * AnimateLeveling sets a target and an animator speed that reach it in a given duration. Update
 * watches the clip's normalized time: it unlocks points as their marks are crossed, then freezes
 * the clip and calls onAnimationFinished at the target. LateUpdate plays counter sounds while it
 * runs. The segment covers levels from the first point's level minus one up to the last point's
 * level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Common;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
	/// <summary>
	/// Lookups walk levelPoints in order, so the marks are expected to rise from point to point.
	/// </summary>
	[Serializable]
	public class LevelPointInfo
	{
		public GameObject levelPoint;
		public List<GameObject> backgroundLevelLines = new List<GameObject>();
		public List<GameObject> progressLevelLines = new List<GameObject>();
		public Text levelInfoText;
		public float tilePartAnimationProgress;	// 0 .. 1
		public List<LevelUnlockItemSlot> itemSlots;

		[HideInInspector] 
		public int representedLevel;
		[HideInInspector] 
		public bool levelupSent;
	}

	/// <summary>
	/// slotUsed is set when RoadMapLevelItemsHandler claims the slot; a flagged slot is refused to
	/// small items once a big slot is used.
	/// </summary>
	[Serializable]
	public class LevelUnlockItemSlot
	{
		public LevelItemPosition itemPosition;
		public GameplayItemBackgroundType backgroundType;
		public bool overridedByBigBackgroundItem;

		[HideInInspector]
		public bool slotUsed;
	}

	public class RoadMapLinePartHandler : MonoBehaviour
	{
		/// <summary>
		/// Lets a mark count as reached when progress sits up to this much below it.
		/// </summary>
		private const float CORRECTING_DELTA = 0.001f;

		protected static int EXP_PROGRESS_ANIMATION = Animator.StringToHash("ExperienceProgressAnimation");
		/// <summary>
		/// Extra width added past the farthest visible point in CalculateTileVisibleWidthForLevel.
		/// </summary>
		protected static float LAST_LEVEL_SPACING = 150f;

		[SerializeField] 	protected GameObject levelItemsPrefab;
		[SerializeField] 	protected GameObject firstLevelPoint;

		[SerializeField] 	[Header("Level points")]
		protected List<LevelPointInfo> levelPoints = new List<LevelPointInfo>();
		[SerializeField]	protected GameObject playerMarkerPositionObject;
		[SerializeField] 	protected AudioClip[] expProgressSounds;
		[SerializeField] 	protected AudioSource audioSource;
		[SerializeField]	protected float minCounterTime = 2f;

		public OnRoadMapLinePartAnimationFinished  onAnimationFinished;
		public OnRoadMapLevelUpAchieved	onLevelUpDelegate;

		protected Animator animator;
		/// <summary>
		/// Settled normalized time; updated when a seek or an animation finishes, not every frame.
		/// </summary>
		protected float currentAnimationProgress;
		protected float desiredAnimationProgress;
		protected bool animationInProgress;
		protected bool experienceProgressPaused;
		protected float currentAnimationSpeed;
		/// <summary>
		/// Half-width of the window around a mark in which a level-up fires; replaced in Awake by a
		/// value derived from the clip.
		/// </summary>
		protected float levelupMinimalDifference = 0.01f;
		protected IRoadMapItemsInfoProvider roadMapInfoProvider;
		/// <summary>
		/// Set by ShowExperienceProgress; ConfigureLevelPointsFromLevel reads it as it stands, and
		/// it is 0 before that call.
		/// </summary>
		protected int initialLevel;
		protected float lastCounterSoundTime;

		/// <summary>
		/// Reads clip info on layer 0, so the Animator needs its clip playing by Awake.
		/// </summary>
		void Awake()
		{
			animator = GetComponent<Animator>();
			levelupMinimalDifference = GetLevelupMinimalDifference();
			animationInProgress = false;
			experienceProgressPaused = false;
			currentAnimationSpeed = 0.0f;
		}

		void Update()
		{
			if (animationInProgress && !experienceProgressPaused)
			{
				float currentProgress = GetAnimationCurrentProgress();
				CheckForLevelup(currentProgress);
				
				// Once normalized time reaches the target, speed 0 freezes the clip and the target
				// becomes the settled progress used by later seeks and ShouldBeLevelAnimated.
				if (desiredAnimationProgress <= currentProgress)
				{
					animationInProgress = false;
					animator.speed = 0.0f;
					currentAnimationSpeed = 0.0f;
					currentAnimationProgress = desiredAnimationProgress;
					desiredAnimationProgress = 0.0f;
					if (onAnimationFinished != null)
					{
						onAnimationFinished(this);
					}
				}
			}
		}

		/// <summary>
		/// While animating and not paused, plays a random sound at most once per minCounterTime
		/// unscaled seconds; otherwise it stops any sound that is still playing.
		/// </summary>
		void LateUpdate()
		{
			if (animationInProgress && !experienceProgressPaused)
			{
				if (Time.unscaledTime - lastCounterSoundTime < minCounterTime)
				{
					return;
				}
				lastCounterSoundTime = Time.unscaledTime;
				if (expProgressSounds != null && expProgressSounds.Length > 0)
				{
					audioSource.PlayOneShot(expProgressSounds[UnityEngine.Random.Range(0, expProgressSounds.Length)]);
				}
			}
			else if (audioSource != null && audioSource.isPlaying)
			{
				audioSource.Stop();
			}
		}

		public void ShowFirstLevelPoint(bool show)
		{
			if (firstLevelPoint != null)
			{
				firstLevelPoint.SetActive(show);
			}
		}

		/// <summary>
		/// Re-seeks the clip to the settled progress; speed 0 keeps it there.
		/// </summary>
		public void RestoreAnimationProgress()
		{
			animator.speed = 0.0f;
			animator.Play(EXP_PROGRESS_ANIMATION, -1, currentAnimationProgress);
		}

		/// <summary>
		/// Pausing saves the current speed and zeroes it; resuming restores the saved speed.
		/// </summary>
		public void SetExperienceProgressPause(bool pause)
		{
			experienceProgressPaused = pause;
			if (pause)
			{
				currentAnimationSpeed = animator.speed;
				animator.speed = 0.0f;
			}
			else
			{
				animator.speed = currentAnimationSpeed;
			}
		}

		/// <summary>
		/// Returns the fraction between the last mark passed and the next. With marks 0.2, 0.5, 0.8
		/// and time 0.35: (0.35-0.2)/0.3 = 0.5. Before the first mark, 0.1 gives 0.1/0.2 = 0.5. At
		/// or past the last mark it gives 1. An empty list gives 0.
		/// </summary>
		public float GetCurrentLevelProgression()
		{
			if (levelPoints.Count > 0)
			{
				float currentProgress = GetAnimationCurrentProgress();
				LevelPointInfo closestPointInfo = null;
				for(int i = levelPoints.Count - 1; i >= 0; i--)
				{
					LevelPointInfo info = levelPoints[i];
					if (info.tilePartAnimationProgress <= currentProgress)
					{
						closestPointInfo = info;
						break;
					}
				}
				
				if (closestPointInfo != null)
				{
					float progressDelta = currentProgress - closestPointInfo.tilePartAnimationProgress;
					int currentProgressIndex = levelPoints.IndexOf(closestPointInfo);
					if (currentProgressIndex < levelPoints.Count - 1)
					{
						float totalProgressDistance = levelPoints[currentProgressIndex + 1].tilePartAnimationProgress - closestPointInfo.tilePartAnimationProgress;
						return Mathf.Clamp01(progressDelta / totalProgressDistance);
					}
					else
					{
						return 1.0f;
					}
				}
				else
				{
					return Mathf.Clamp01(currentProgress / levelPoints[0].tilePartAnimationProgress);
				}
			}
			return 0.0f;
		}

		/// <summary>
		/// Returns the first point showing that level, or null.
		/// </summary>
		public GameObject GetLevelPointObject(int level)
		{
			foreach (var levelpointInfo in levelPoints)
			{
				if (levelpointInfo.representedLevel == level)
				{
					return levelpointInfo.levelPoint;
				}
			}
			return null;
		}

		public Transform GetPlayerMarkerTransform()
		{
			return playerMarkerPositionObject.transform;
		}

		/// <summary>
		/// False once the segment is fully played. Levels inside [from, to) are animated only if
		/// their mapped progress is ahead of the settled progress. Levels at or past the end always
		/// are, and levels below the start never are.
		/// </summary>
		public bool ShouldBeLevelAnimated(int level, float levelProgress)
		{
			int fromLevel = levelPoints[0].representedLevel - 1;
			int toLevel = levelPoints[levelPoints.Count - 1].representedLevel;
			if (currentAnimationProgress < 1)
			{
				if (level < toLevel && level >= fromLevel)
				{
					float levelAnimationProgress = GetAnimationProgressionForLevel(level, levelProgress);
					return currentAnimationProgress < levelAnimationProgress;
				}
				else if (level >= toLevel)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Remaining normalized distance to the target, or 0 when no animation is due.
		/// </summary>
		public float GetLinePartAnimatedPercentage(int level, float levelProgress)
		{
			if (ShouldBeLevelAnimated(level, levelProgress))
			{
				return GetAnimationProgressionForLevel(level, levelProgress) - currentAnimationProgress;
			}
			return 0.0f;
		}

		public bool LevelingAnimationInProgress()
		{
			return animationInProgress;
		}

		public int GetLinePartStartingLevel()
		{
			if (levelPoints.Count > 0)
			{
				return levelPoints[0].representedLevel;
			}
			return -1;
		}

		/// <summary>
		/// Points for levels 4 to 6 give from 3 and to 6, so levels 3, 4 and 5 count.
		/// </summary>
		public bool IsRepresentingLevel(int level)
		{
			if (levelPoints.Count > 0)
			{
				int fromLevel = levelPoints[0].representedLevel - 1;
				int toLevel = levelPoints[levelPoints.Count - 1].representedLevel;
				return fromLevel <= level && level < toLevel;
			}
			return false;
		}

		public int GetLevelsCount()
		{
			return levelPoints.Count;
		}

		/// <summary>
		/// Points get consecutive levels from startingLevel. Levels above
		/// PlayFabUserInfoCtrl.maxLevel + 1 hide their point and lines: with maxLevel 30, level 31
		/// shows and level 32 is hidden, taking its spawned child with it.
		/// </summary>
		public void ConfigureLevelPointsFromLevel(int startingLevel, IRoadMapItemsInfoProvider infoProvider)
		{
			roadMapInfoProvider = infoProvider;
			foreach (var pointInfo in levelPoints)
			{
				pointInfo.representedLevel = startingLevel;
				pointInfo.levelupSent = pointInfo.representedLevel <= initialLevel;
				GameObject itemObj = UITools.AddChild(pointInfo.levelPoint, levelItemsPrefab);
				RoadMapLevelItemsHandler levelItemsHandler = itemObj.GetComponent<RoadMapLevelItemsHandler>();
				if (levelItemsHandler != null)
				{
					if (startingLevel <= PlayFabUserInfoCtrl.maxLevel + 1)
					{
						levelItemsHandler.InitiliazeWithLevel(startingLevel, 
							pointInfo.itemSlots,
							roadMapInfoProvider);

						ConfigureAdditionalInfoText(pointInfo, 
							roadMapInfoProvider.LevelUnlockableItemsInfo(startingLevel));
					}
					else
					{
						pointInfo.levelPoint.SetActive(false);
						foreach (GameObject backgroundLine in pointInfo.backgroundLevelLines)
						{
							backgroundLine.SetActive(false);
						}
						foreach (GameObject progressLine in pointInfo.progressLevelLines)
						{
							progressLine.SetActive(false);
						}
					}
				}

				startingLevel++;
			}
		}

		/// <summary>
		/// Below the first level gives 0, and at or after the last level gives the full rect width.
		/// Otherwise it takes the largest local x among points up to this one and adds 150: points
		/// at x 100, 250 and 400 give 400 for the second one.
		/// </summary>
		public float CalculateTileVisibleWidthForLevel(int level)
		{
			RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();

			LevelPointInfo firstPointInfo = levelPoints[0];
			LevelPointInfo lastPointInfo = levelPoints[levelPoints.Count - 1];

			if (level < firstPointInfo.representedLevel)
			{
				return 0.0f;
			}
			else if (level >= lastPointInfo.representedLevel)
			{
				return rectTransform.rect.width;
			}
			else
			{
				GameObject levelPoint = GetLevelPointObject(level);
				if (levelPoint != null)
				{
					LevelPointInfo pointInfo = levelPoints.First(item => item.levelPoint == levelPoint);
					int pointIndex = levelPoints.IndexOf(pointInfo);
					float width = levelPoint.GetComponent<RectTransform>().localPosition.x;
					for (int i = 0; i < pointIndex; i++)
					{
						float tempWidth = levelPoints[i].levelPoint.GetComponent<RectTransform>().localPosition.x;
						if (tempWidth > width)
						{
							width = tempWidth;
						}
					}
					return width + LAST_LEVEL_SPACING;
				}
				else
				{
					return rectTransform.rect.width;
				}
			}
		}

		/// <summary>
		/// With points 4 to 6 and marks 0.2, 0.5, 0.8, level 4 at 0.5 progress seeks to 0.65. Level
		/// 2 seeks to 0, and level 6 or above seeks to 1.
		/// </summary>
		public void ShowExperienceProgress(int currentPlayerLevel, float currentLevelProgress)
		{
			initialLevel = currentPlayerLevel;
			int fromLevel = levelPoints[0].representedLevel - 1;
			int toLevel = levelPoints[levelPoints.Count - 1].representedLevel;
			// Zero speed makes Play only seek, so the clip stays at the chosen time.
			animator.speed = 0.0f;
			currentAnimationSpeed = 0.0f;

			float progress = 0.0f;
			if (currentPlayerLevel < fromLevel)
			{
				progress = 0.0f;
			}
			else if (currentPlayerLevel >= toLevel)
			{
				progress = 1.0f;
			}
			else
			{
				progress = GetAnimationProgressionForLevel(currentPlayerLevel, currentLevelProgress);
			}
			currentAnimationProgress = progress;
			animator.Play(EXP_PROGRESS_ANIMATION, -1, progress);
		}

		/// <summary>
		/// Speed is the normalized distance times the clip length, divided by the duration. From
		/// 0.2 to 0.65 on a 4 s clip over 3 s: 0.45 × 4 = 1.8 clip seconds, so the speed is 0.6.
		/// While paused, the speed is only stored until resume.
		/// </summary>
		public void AnimateLeveling(int desiredLevel, float desiredLevelProgress, float duration)
		{
			if (ShouldBeLevelAnimated(desiredLevel, desiredLevelProgress))
			{
				desiredAnimationProgress = GetAnimationProgressionForLevel(desiredLevel, desiredLevelProgress);
				float animationDelta = Mathf.Clamp01(desiredAnimationProgress - currentAnimationProgress) * GetTotalAnimationDuration();
				animationInProgress = true;
				currentAnimationSpeed = animationDelta / duration;
				animator.speed = experienceProgressPaused ? 0.0f : currentAnimationSpeed;
			}
		}

		public void ApplyScaleToLevelPoints(float scaleFactor)
		{
			foreach (var item in levelPoints)
			{
				item.levelPoint.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
			}
		}

		public void ConfigureUnlockableItemsWithTapDelegate(OnTapUnlockableItem onTapDelegate)
		{
			foreach (LevelPointInfo point in levelPoints)
			{
				RoadMapLevelItemsHandler levelItemsHandler = point.levelPoint.GetComponentInChildren<RoadMapLevelItemsHandler>();
				if (levelItemsHandler != null)
				{
					levelItemsHandler.ConfigureUnlockableItemsWithTapDelegate( onTapDelegate);
				}
			}
		}
		
		/// <summary>
		/// Length of the first clip playing on layer 0.
		/// </summary>
		float GetTotalAnimationDuration()
		{
			AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);
			AnimatorClipInfo [] clipInfoArray =  animator.GetCurrentAnimatorClipInfo(0);
			float totalDuration = clipInfoArray[0].clip.length;
			return totalDuration;
		}

		private float GetAnimationCurrentProgress()
		{
			AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);
			return currentState.normalizedTime;
		}

		/// <summary>
		/// A 4 s clip at 30 fps has 120 frames, giving a window of 2/120 ≈ 0.0167.
		/// </summary>
		private float GetLevelupMinimalDifference()
		{
			AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);
			AnimatorClipInfo [] clipInfoArray = animator.GetCurrentAnimatorClipInfo(0);
			float animationFrameRateAll = clipInfoArray [0].clip.frameRate * clipInfoArray [0].clip.length;
			// час між двома кадрами анімації
			return 2 * (1.0f / animationFrameRateAll);
		}

		/// <summary>
		/// The start level scales the first mark by its progress: with marks 0.2, 0.5, 0.8 for
		/// levels 4 to 6, level 3 at 0.5 gives 0.1. Inside levels add the gap to the next mark
		/// times progress, so level 5 at 0.5 gives 0.5 + 0.3 × 0.5 = 0.65. Levels at or past the
		/// end give 1, and levels below the start give 0.
		/// </summary>
		public float GetAnimationProgressionForLevel(int level, float levelProgress)
		{
			int fromLevel = levelPoints[0].representedLevel - 1;
			int toLevel = levelPoints[levelPoints.Count - 1].representedLevel;
			
			if (level == fromLevel)
			{
				return levelPoints[0].tilePartAnimationProgress * levelProgress;
			}
			else if (level >= toLevel)
			{
				return 1.0f;
			}
			else if (level > fromLevel && level < toLevel)
			{
				LevelPointInfo currentLevelInfo = levelPoints.Find(item => item.representedLevel == level);
				// A local that hides the field of the same name; the field is not changed here.
				float currentAnimationProgress = currentLevelInfo.tilePartAnimationProgress;
				float animationLevelDistance = 0.0f;
				int index = levelPoints.IndexOf(currentLevelInfo);
				if (index < levelPoints.Count - 1)
				{
					animationLevelDistance = levelPoints[index + 1].tilePartAnimationProgress - currentAnimationProgress;
				}
				else
				{
					animationLevelDistance = 1.0f - currentAnimationProgress;
				}
				currentAnimationProgress += animationLevelDistance * levelProgress;
				return Mathf.Clamp(currentAnimationProgress, 0.0f, 1.0f);
			}
			else
			{
				return 0.0f;
			}
		}

		/// <summary>
		/// Each point fires once, guarded by levelupSent. It unlocks its items with animation and
		/// reports levels above initialLevel to the delegate. After the first report it returns, so
		/// at most one level-up is reported per frame.
		/// </summary>
		void CheckForLevelup(float currentAnimationProgress)
		{
			foreach (var levelPoint in levelPoints)
			{
				// With mark 0.5 and window 0.0167, progress 0.4995 fires because 0.4995 + 0.001 ≥
				// 0.5, while 0.48 does not.
				if (Mathf.Abs(currentAnimationProgress - levelPoint.tilePartAnimationProgress) < levelupMinimalDifference && 
					!levelPoint.levelupSent && currentAnimationProgress + CORRECTING_DELTA >= levelPoint.tilePartAnimationProgress)
				{
					levelPoint.levelupSent = true;
					var itemHandler = levelPoint.levelPoint.GetComponentInChildren<RoadMapLevelItemsHandler>();
					if (itemHandler != null)
					{
						itemHandler.SetUnlockedStatus(true, true);
					}
					if (levelPoint.representedLevel > initialLevel && onLevelUpDelegate != null)
					{
						onLevelUpDelegate(levelPoint.representedLevel);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Does nothing without a text field, level info or key. Otherwise it shows the localized
		/// key in the finish-board state and clears the text in any other state.
		/// </summary>
		private void ConfigureAdditionalInfoText(LevelPointInfo levelPoint, RoadMapLevelUnlockableItemsInfo infoItem)
		{
			if (levelPoint.levelInfoText != null && infoItem != null && 
				!string.IsNullOrEmpty(infoItem.additionalInfoKey))
			{
				if (GameState.IsFinishBoardState())
				{
					levelPoint.levelInfoText.text = global::UI.UGUI.Localization.Get(infoItem.additionalInfoKey, true);
				}
				else
				{
					levelPoint.levelInfoText.text = "";
				}
			}
		}
	}
}
