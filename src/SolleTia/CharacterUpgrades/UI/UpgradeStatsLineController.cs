/*
 * Drives one row of an upgrade stats panel. The controller passes level and value data to a
 * serializable fill-bar helper and advances it once per frame. SetLine sets the easing speed from
 * its animation flag. It aims the main bar at the current level and, when prediction is on, a
 * second bar at the next level, then writes the value texts. The helper raises true while its fill
 * moves and false when it arrives. On false after an animated SetLine, the controller plays
 * particles and a color tween, schedules both to stop after their own durations, and forwards the
 * event. Awake must wire the main bar before SetLine runs.
 */
using System;

using Core;

using JetBrains.Annotations;

using UI.UGUI;

using UnityEngine;
using UnityEngine.UI;

namespace SolleTia.CharacterUpgrades.UI
{
    public class UpgradeStatsLineController : MonoBehaviour
    {
        /// <summary>
        /// Chooses the text format: a rounded integer with "%" when true, or a number with one
        /// decimal place when false.
        /// </summary>
        [SerializeField] private bool usePercents = true;
        /// <summary>
        /// The "+delta" label. The main bar resizes it and slides it along with the fill.
        /// </summary>
        [SerializeField] private RectTransform nextValueTextRectTransform;
        [SerializeField] private UpgradeStatsLine currentLine;
        [SerializeField] private UpgradeStatsLine predictionLine;
        /// <summary>
        /// Turns on the second bar that shows the next level. When it is off, the delta label is
        /// hidden.
        /// </summary>
        [SerializeField] private bool usePrediction;
        [SerializeField] private Text currentValueText;
        [SerializeField] private Color nextValueCommonColor;
        [SerializeField] private Color nextValueLastColor;

        [SerializeField] private ColorTweener colorTweener;
        [SerializeField] private UnityEngine.ParticleSystem particleSystem;

        /// <summary>
        /// Receives the controller, the animation state (true while filling, false when done), and
        /// whether the run that just changed was started with animation.
        /// </summary>
        public Action<UpgradeStatsLineController, bool, bool> AnimationStateChanged;

        private Text nextValueText;
        /// <summary>
        /// Set by SetLine and cleared when the fill reaches its target, so particles fire once per
        /// animated SetLine.
        /// </summary>
        private bool withAnimations;

        #region MonoBehaviour

        /// <summary>
        /// Only the main bar gets texts and a callback here. The prediction bar never moves a label
        /// and never raises events.
        /// </summary>
        [UsedImplicitly]
        private void Awake()
        {
            // Устанавливаем настройки в линии, на которой отображаем текущие характеристики
            currentLine.Initialize(nextValueTextRectTransform, currentValueText);

            // Устанавливаем callback, что нужно ловить конец анимации
            currentLine.OnAnimationStateChanged += OnAnimationStateChanged;

            // компонент текста с возможным улучшением
            nextValueText = nextValueTextRectTransform.GetComponent<Text>();

            // Выключаем стандартный визуал анимации
            _UIExtensions.EnableSafe(colorTweener, false);
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            if (currentLine != null)
                currentLine.OnAnimationStateChanged -= OnAnimationStateChanged;
        }

        #endregion

        /// <summary>
        /// While the bar moves, the helper raises true on every frame, so listeners receive many
        /// true calls before a single false.
        /// </summary>
        private void OnAnimationStateChanged(bool state)
        {
            // The flag is read before it is cleared so that listeners learn whether this finished
            // run was animated.
            var currentWithAnimation = withAnimations;
            if (state == false)
            {
                if (currentWithAnimation)
                {
                    // Включаем сначала партиклы
                    if (particleSystem != null)
                    {
                        particleSystem.SetGameObjectActiveSafe(true);
                        particleSystem.Play();
                    }

                    // Включаем перехлест цвета, т.к. харка ожидаемо выросла (если это не обычная анимация) 
                    _UIExtensions.EnableSafe(colorTweener, true);

                    // Далее нужно еще раз подождать, пока не схлопнутся партиклы
                    if (particleSystem != null)
                    {
                        SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                        {
                            // The component may be destroyed before the delay ends, so it is
                            // checked again inside the callback.
                            if (particleSystem == null)
                                return;

                            particleSystem.Stop();
                            particleSystem.Clear();
                            particleSystem.SetGameObjectActiveSafe(false);
                        }, particleSystem.main.duration);
                    }

                    // И перехлест цвета тоже отключаем, возвращая начальный цвет
                    if (colorTweener != null)
                    {
                        SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                        {
                            if (colorTweener == null)
                                return;

                            _UIExtensions.EnableSafe(colorTweener, false);

                            // И проставляем ему текущий цвет, т.к. сейчас мы уже полностью окрасились в end-цвет
                            colorTweener.SetStartToCurrentValue();
                        }, colorTweener.duration);
                    }
                }

                withAnimations = false;
            }

            AnimationStateChanged?.Invoke(this, state, currentWithAnimation);
        }

        /// <summary>
        /// Call this after Awake. The easing speed depends on withAnimation, and the bars start
        /// moving on the next Update.
        /// </summary>
        public void SetLine(float startValue, float endValue, float currentValue, float nextValue, int currentLevel, int maxLevel, bool withAnimation)
        {
            withAnimations = withAnimation;

            // Если анимации что-то меняют - ставим медленную скорость анимации,
            // иначе быструю (+10), т.к. нужно быстро отобразить актуальные характеристики
            currentLine.Speed = withAnimations ? 2f : 10f;

            currentLine.SetProgress(currentLevel, maxLevel);
            currentLine.SetTextValues(startValue, endValue, currentValue, nextValue, usePercents);

            // Если уже достигли последнего уровня - ничего прокачивать больше не нужно
            if (nextValueText != null)
            {
                nextValueText.color = nextValueCommonColor;
                // At the last level there is nothing left to upgrade, so the delta label is
                // hidden.
                nextValueText.EnableSafe(currentLevel != maxLevel);
            }

            // Отображаем улучшенные характеристики на следующем уровне
            predictionLine.ProgressImage.EnableSafe(usePrediction);
            if (usePrediction)
            {
                // The clamp keeps the prediction at maxLevel. At the last level both bars are
                // full.
                var nextLevel = Mathf.Clamp(currentLevel + 1, 0, maxLevel);
                predictionLine.SetProgress(nextLevel, maxLevel);
            }
            else
            {
                nextValueText.EnableSafe(false);
            }
        }

        /// <summary>
        /// Both bars advance with the same frame time, and the prediction bar only advances when it
        /// is shown.
        /// </summary>
        private void Update()
        {
            var elapsedTime = Time.deltaTime;
            currentLine.Update(elapsedTime);

            if (usePrediction)
            {
                predictionLine.Update(elapsedTime);
            }
        }
    }

    /// <summary>
    /// A plain serializable class, so the Inspector fills ProgressImage. Its Update is called by
    /// the controller, not by Unity.
    /// </summary>
    [Serializable]
    public class UpgradeStatsLine
    {
        public Action<bool> OnAnimationStateChanged;

        /// <summary>
        /// Lerp only approaches its target and never exactly reaches it, so a fill within 0.01 of
        /// the target counts as arrived and is snapped.
        /// </summary>
        private const float COMPARE_DELTA = 0.01f;

        public Image ProgressImage;
        public float Speed;

        private float currentProgress;
        /// <summary>
        /// The setter keeps the image fill equal to the stored progress.
        /// </summary>
        private float CurrentProgress
        {
            get
            {
                return currentProgress;
            }
            set
            {
                currentProgress = value;
                ProgressImage.fillAmount = currentProgress;
            }
        }

        private float destinationProgress;
        private bool isNeedUpdate;

        private RectTransform nextValueTextRectTransform;
        private Text currentValueText;
        private Text nextValueText;

        private float maxImageWidth;
        private float oneStepWidth;

        public void Initialize(RectTransform nextValueTextTransform, Text currentText)
        {
            currentValueText = currentText;
            nextValueText = nextValueTextTransform?.GetComponent<Text>();
            nextValueTextRectTransform = nextValueTextTransform;
        }

        // Задаем текущий прогресс и целевой прогресс
        public void SetProgress(int currentLevel, int maxLevel)
        {
            // Level 2 of 4 gives 3/5 = 0.6. Level 0 gives 0.2, so the bar is never empty, and
            // level 4 gives 1.
            destinationProgress = Mathf.Clamp01((float)(currentLevel + 1) / (maxLevel + 1));
            isNeedUpdate = true;

            // Makes the next Update repeat its one-time "already there" check.
            progressChecked = false;

            if (nextValueTextRectTransform != null)
            {
                var rectTransform = ProgressImage.GetComponent<RectTransform>();
                maxImageWidth = rectTransform.rect.width;
                // For example, a 300-wide bar with maxLevel 4 gives steps of 75 and a label width
                // of 300/3 = 100.
                oneStepWidth = rectTransform.rect.width / maxLevel;

                nextValueTextRectTransform.sizeDelta =
                    new Vector2(maxImageWidth / (maxLevel - 1), nextValueTextRectTransform.sizeDelta.y);
            }
        }

        // Обновляем текущий прогресс в случае, если он не соотвествует целевому
        public void Update(float elapsedTime)
        {
            if (isNeedUpdate == false)
                return;

            // This runs on the first Update after SetProgress. If the fill already matches the
            // target, it snaps without raising any event, so an unchanged value plays no effects.
            if (progressChecked == false)
            {
                progressChecked = true;
                if (Math.Abs(currentProgress - destinationProgress) < COMPARE_DELTA)
                {
                    CurrentProgress = destinationProgress;
                    if (nextValueTextRectTransform != null)
                    {
                        // The label sits a fifth of a step past the fill's end, clamped to the
                        // bar. With width 300, maxLevel 4 and fill 0.6, that gives 15 + 180 = 195.
                        var width = Mathf.Clamp((oneStepWidth / 5) + (maxImageWidth * CurrentProgress), 0f, maxImageWidth);
                        nextValueTextRectTransform.anchoredPosition = new Vector2(width, nextValueTextRectTransform.anchoredPosition.y);
                    }
                    isNeedUpdate = false;
                    return;
                }
            }

            OnAnimationStateChanged?.Invoke(true);

            // Mathf.Lerp clamps its factor to 1, so a long frame jumps straight to the target.
            CurrentProgress = Mathf.Lerp(currentProgress, destinationProgress, elapsedTime * Speed);
            if (nextValueTextRectTransform != null)
            {
                var width = Mathf.Clamp((oneStepWidth / 5) + (maxImageWidth * CurrentProgress), 0f, maxImageWidth);
                nextValueTextRectTransform.anchoredPosition = new Vector2(width, nextValueTextRectTransform.anchoredPosition.y);
            }

            // Snaps to the target and raises false exactly once per run that moved.
            if (Math.Abs(currentProgress - destinationProgress) < COMPARE_DELTA)
            {
                CurrentProgress = destinationProgress;
                isNeedUpdate = false;

                OnAnimationStateChanged?.Invoke(false);
            }
        }

        private bool progressChecked;

        public void SetTextValues(float startValue, float endValue, float currentValue, float nextValue, bool usePercents)
        {
            // Ставим текущие значения
            if (currentValueText != null)
            {
                // "#0.#" drops a trailing zero, so 12.0 shows as "12" and 7.46 rounds to "7.5".
                currentValueText.text = usePercents
                                            ? string.Format("{0}%", Mathf.RoundToInt(currentValue))
                                            : Math.Round(currentValue, 1).ToString("#0.#");
            }

            // Ставим улучшенные значения, т.к. следующий уровень не последний
            if (nextValueText != null)
            {
                // Shows the gain over the current value. For example, a current value of 12 and a
                // next value of 15 with percents give "+3%".
                nextValueText.text = usePercents
                                         ? string.Format("+{0}%", Mathf.RoundToInt(nextValue - currentValue))
                                         : "+" + Math.Round(nextValue - currentValue, 1).ToString("#0.#");
            }
        }
    }
}
