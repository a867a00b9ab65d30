using System;
using System.Collections.Generic;
using SolleTia.BackEnd;
using UI.UGUI.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    /// <summary>
    /// The finish board's level road map: line parts that cover consecutive levels, laid out in a
    /// horizontal scroll. It shows the player's level and experience as they were when the board
    /// opened, then fills the parts one after another up to the earned experience and reports
    /// when the fill is over.
    /// </summary>
    public class FinishBoardRoadMapController : MonoBehaviour, IRoadMapItemsInfoProvider
    {
        /// <summary>
        /// The level of the first point of the first part; level 0 is the stretch before it.
        /// </summary>
        private const int FIRST_POINT_LEVEL = 1;

        [SerializeField]
        private List<RoadMapLinePartHandler> lineParts = new List<RoadMapLinePartHandler>();

        [SerializeField]
        private RoadMapUnlockableItemsDataSource itemsDataSource;

        /// <summary>
        /// Its content holds the line parts as equal-width children, in order.
        /// </summary>
        [SerializeField]
        private ScrollRect scrollRect;

        public Action onExpProgressFinishedDelegate;

        private int initialLevel;
        private int initialLevelPoints;
        private int currentLevel;
        private float currentLevelProgress;

        private readonly Queue<RoadMapLinePartHandler> partsToAnimate = new Queue<RoadMapLinePartHandler>();
        private float partAnimationDuration;

        #region IRoadMapItemsInfoProvider

        public int GetPlayerInitialLevel()
        {
            return initialLevel;
        }

        public RoadMapLevelUnlockableItemsInfo LevelUnlockableItemsInfo(int level)
        {
            return itemsDataSource.LevelUnlockableItemsInfo(level);
        }

        #endregion

        /// <summary>
        /// Takes the player's level and experience as they stand now as the starting state, gives
        /// each part its levels and shows the starting state on them without animation.
        /// </summary>
        public void InitializeProgressBar()
        {
            initialLevel = PlayFabUserInfoCtrl.currentLevel;
            initialLevelPoints = PlayFabUserInfoCtrl.currentLevelPoints;
            currentLevel = initialLevel;
            currentLevelProgress = LevelProgress(initialLevel, initialLevelPoints);

            int startingLevel = FIRST_POINT_LEVEL;
            foreach (RoadMapLinePartHandler part in lineParts)
            {
                // The first call records the player's level, which the level points need; the
                // second shows the progress on the points' own levels.
                part.ShowExperienceProgress(currentLevel, currentLevelProgress);
                part.ConfigureLevelPointsFromLevel(startingLevel, this);
                part.ShowExperienceProgress(currentLevel, currentLevelProgress);
                part.onAnimationFinished = OnLinePartAnimationFinished;

                startingLevel += part.GetLevelsCount();
            }

            if (lineParts.Count > 0)
            {
                lineParts[0].ShowFirstLevelPoint(true);
            }
        }

        /// <summary>
        /// Centres the scroll on the part that holds the player's current level.
        /// </summary>
        public void ScrollToCurrentPlayerLevel()
        {
            for (int i = 0; i < lineParts.Count; i++)
            {
                if (lineParts[i].IsRepresentingLevel(currentLevel))
                {
                    scrollRect.ScrollToCenterByIndexWithBounds(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Puts every part's fill back where it was, after the animators were reset by disabling.
        /// </summary>
        public void RestoreProgressState()
        {
            foreach (RoadMapLinePartHandler part in lineParts)
            {
                part.RestoreAnimationProgress();
            }
        }

        /// <summary>
        /// Fills the road map up to the starting experience plus alreadyAddedExperience plus
        /// experience. The parts that have something to fill run one after another, sharing
        /// duration; instantly shows the result at once. onExpProgressFinishedDelegate is raised
        /// when the fill is over.
        /// </summary>
        public void AddExperienceProgress(int experience, float duration, bool instantly, int alreadyAddedExperience)
        {
            int level = initialLevel;
            int levelPoints = initialLevelPoints + alreadyAddedExperience + experience;
            int pointsToNextLevel = PlayFabUserInfoCtrl.LevelPointsToLevel(level + 1);
            while (level < PlayFabUserInfoCtrl.maxLevel && pointsToNextLevel > 0 && levelPoints >= pointsToNextLevel)
            {
                levelPoints -= pointsToNextLevel;
                level++;
                pointsToNextLevel = PlayFabUserInfoCtrl.LevelPointsToLevel(level + 1);
            }

            currentLevel = level;
            currentLevelProgress = LevelProgress(level, levelPoints);

            partsToAnimate.Clear();
            foreach (RoadMapLinePartHandler part in lineParts)
            {
                if (instantly)
                {
                    part.ShowExperienceProgress(currentLevel, currentLevelProgress);
                }
                else if (part.ShouldBeLevelAnimated(currentLevel, currentLevelProgress))
                {
                    partsToAnimate.Enqueue(part);
                }
            }

            if (partsToAnimate.Count == 0)
            {
                onExpProgressFinishedDelegate?.Invoke();
                return;
            }

            partAnimationDuration = duration / partsToAnimate.Count;
            AnimateNextPart();
        }

        private void AnimateNextPart()
        {
            RoadMapLinePartHandler part = partsToAnimate.Peek();
            part.AnimateLeveling(currentLevel, currentLevelProgress, partAnimationDuration);
        }

        private void OnLinePartAnimationFinished(RoadMapLinePartHandler finishedLinePart)
        {
            if (partsToAnimate.Count == 0 || partsToAnimate.Peek() != finishedLinePart)
                return;

            partsToAnimate.Dequeue();
            if (partsToAnimate.Count > 0)
            {
                AnimateNextPart();
            }
            else
            {
                onExpProgressFinishedDelegate?.Invoke();
            }
        }

        /// <summary>
        /// Fraction 0..1 of the level's experience; 1 when the level has no next level.
        /// </summary>
        private static float LevelProgress(int level, int levelPoints)
        {
            int pointsToNextLevel = PlayFabUserInfoCtrl.LevelPointsToLevel(level + 1);

            return pointsToNextLevel > 0 ? Mathf.Clamp01((float) levelPoints / pointsToNextLevel) : 1f;
        }
    }
}
