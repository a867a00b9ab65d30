/*
 * A horizontally scrolling experience bar with levels laid out distanceBetweenLevels apart and
 * offsetFromEdge padding at both ends. Fill widths are given in fractional levels. Initialize
 * sizes the container for maxLevel levels and sets the base fill and the earned fill.
 * UpdateEarnedProgress grows the earned fill and, when the whole level changes, scrolls the view
 * after a delay.
 */
using System.Collections;
using SolleTia.BackEnd;
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIExperienceBar : MonoBehaviour
    {
        [SerializeField]
        private float levelPositionOnProgressbar = 100f;

        [SerializeField]
        private RectTransform progressContainer;

        [SerializeField]
        private RectTransform progressValue;

        [SerializeField]
        private RectTransform getedProgressValue;

        [SerializeField]
        private float delayBeforeSwitchToNewLevel = 3f;
        [SerializeField]
        private float switchDuration = 0.5f;

        private float offsetFromEdge;
        private float totalBarWidthWithoutOffsets;
        private float distanceBetweenLevels;

        private int lastShownLevel = -1;

        private bool scrollingOnNewLevel = false;

        public void Initialize(float offsetFromProgressEdge, float distanceBetweenLevelCircles,
                                    int startLevel, int startExperience)
        {
            distanceBetweenLevels = distanceBetweenLevelCircles;
            offsetFromEdge = offsetFromProgressEdge;

            // For example, maxLevel 20 with 1000 spacing gives 20000, plus twice the edge offset
            // for the container width.
            totalBarWidthWithoutOffsets = (PlayFabUserInfoCtrl.maxLevel) * distanceBetweenLevelCircles;

            progressContainer.sizeDelta = new Vector2(totalBarWidthWithoutOffsets + offsetFromEdge * 2, progressContainer.sizeDelta.y);

            // This is a fractional level: level 3 with 400 of 1000 points gives 3.4. At max level
            // the bar is full.
            float targetLevel = startLevel >= PlayFabUserInfoCtrl.maxLevel ?
                PlayFabUserInfoCtrl.maxLevel 
                : (float)startExperience / (float)PlayFabUserInfoCtrl.LevelPointsToLevel(startLevel + 1) + (float)startLevel;

            SetValueWidth(offsetFromEdge + distanceBetweenLevels * targetLevel);
            UpdateEarnedProgress(targetLevel);
            ShowLevel((int)targetLevel);
        }

        private void SetValueWidth(float width)
        {
            progressValue.sizeDelta = new Vector2(width, progressValue.sizeDelta.y);
        }

        private void SetGetedValueWidth(float width)
        {
            getedProgressValue.sizeDelta = new Vector2(width, getedProgressValue.sizeDelta.y);
        }

        private void ShowLevel(float level)
        {
            // Shifts the container left so the given level sits at levelPositionOnProgressbar. For
            // example, level 3, spacing 1000, position 100 and offset 50 give x = -3000 + 100 - 50
            // = -2950.
            progressContainer.anchoredPosition = new Vector2(-level * distanceBetweenLevels + levelPositionOnProgressbar - offsetFromEdge, progressContainer.anchoredPosition.y);
        }

        IEnumerator ScrollToNewLevel(int start, int end)
        {
            // Realtime waits and unscaledTime keep the scroll independent of Time.timeScale.
            yield return new WaitForSecondsRealtime(delayBeforeSwitchToNewLevel);
            float startTime = Time.unscaledTime;
            float endTime = startTime + switchDuration;
            float currentTime = Time.unscaledTime;

            scrollingOnNewLevel = true;

            while(currentTime < endTime)
            {
                ShowLevel(Mathf.Lerp(start, end, (currentTime - startTime) / switchDuration));
                currentTime = Time.unscaledTime;
                yield return null;
            }

            scrollingOnNewLevel = false;
        }

        public void UpdateEarnedProgress(float currentLevel)
        {
            SetGetedValueWidth(offsetFromEdge + distanceBetweenLevels * currentLevel);

            // During a scroll, lastShownLevel is left alone, so a level change is detected on the
            // first call after the scroll ends.
            if (!scrollingOnNewLevel)
            {
                int intLevel = (int)currentLevel;
                // The first call, made from Initialize, only records the level and starts no
                // scroll.
                bool atLeastOneLevel = lastShownLevel >= 0;

                if (lastShownLevel != intLevel && atLeastOneLevel)
                {
                    StartCoroutine(ScrollToNewLevel(lastShownLevel, intLevel));
                }

                lastShownLevel = intLevel;
            }

        }
    }
}
