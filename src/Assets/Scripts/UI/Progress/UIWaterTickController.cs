/*
 * Shows one team's side of the water tick: a bar that drains over the tick time, a per-tick water
 * change text with a signed, colored animated copy, and indicators for points captured by that
 * team. Initialize must run before the bar moves; it stores the tick length and subscribes to
 * capture, loss and preparation events. isAllyTeamWidget picks the local user's team or the other
 * one.
 */
using Core;
using Core.GameLogic.Aspects.CaptureAspects;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.UI.Progress {
  public class UIWaterTickController : MonoBehaviour {

    [SerializeField]
    private Text looseWaterCount;
    [SerializeField]
    private Text animatedTextCount;

    [SerializeField]
    private Outline animatedTextOutline;
    
    [SerializeField]
    private Image tickProgress;

    [SerializeField]
    private bool isAllyTeamWidget;

    [SerializeField]
    private Image[] capturedPointIndicators;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private WaterTickColors waterTickColors;

    private bool isActive;

    /// <summary>
    /// Starts true, so the bar stays still until the preparation event reports false.
    /// </summary>
    private bool isPreparingToBattle = true;
    
    private float nextTickProgressTime;
    private float baseProgressTime;

    private float baseWaterLossPerTick;
    
    public void Initialize(float progressTime, float waterLossPerTick) {
      baseProgressTime = progressTime;
      baseWaterLossPerTick = waterLossPerTick;

      isActive = true;

      foreach (var capturablePointAspect in SharedSingletons.Game.ModeData.CapturablePointsAspects) {
        capturablePointAspect.OnCaptured += OnCaptured;
        capturablePointAspect.OnLoosed += OnLoosed;
      }

       SharedSingletons.Game.InGameTime.OnPreparingValueChanged += OnPreparingValueChanged;
    }

    /// <summary>
    /// While preparing, the bar is held full: the countdown equals baseProgressTime, giving a fill
    /// of 1.
    /// </summary>
    private void OnPreparingValueChanged(bool preparingValue) {
      isPreparingToBattle = preparingValue;

      if (isPreparingToBattle) {
        nextTickProgressTime = baseProgressTime;
        tickProgress.fillAmount = Mathf.Clamp01(nextTickProgressTime / baseProgressTime);
      }
    }

    private void OnCaptured(Team team, ICapturableAspect capturableAspect) {
      UpdateCapturedIndicatorsSharedLogic();
    }

    /// <summary>
    /// The enemy widget uses whichever of Team0 and Team1 is not the local team.
    /// </summary>
    public void UpdateCapturedIndicatorsSharedLogic() {
      if (isAllyTeamWidget)
      {
        UpdateCapturedIndicators(SharedSingletons.Game.InGameUsers.LocalUser.Team);
      }
      else
      {
        UpdateCapturedIndicators(SharedSingletons.Game.InGameUsers.LocalUser.Team == Team.Team0 ? Team.Team1 : Team.Team0);
      }

    }

    private void OnLoosed(Team team)
    {
      UpdateCapturedIndicatorsSharedLogic();
    }

    private void OnDestroy() {
      if (SharedSingletons.Game.ModeData != null) {
        foreach (var capturablePointAspect in SharedSingletons.Game.ModeData.CapturablePointsAspects) {
          capturablePointAspect.OnCaptured -= OnCaptured;
          capturablePointAspect.OnLoosed -= OnLoosed;
        }
      }
    }

    /// <summary>
    /// Positive values get "+", negatives keep their own "-", and zero shows as "0"; below zero
    /// uses the negative text and outline colors. With onlyAnimation set, looseWaterCount keeps its
    /// old text.
    /// </summary>
    public void UpdateDecreaseWaterCountText(float pointsCount, bool onlyAnimation = false) {
      animatedTextCount.text = $"{(pointsCount > 0 ? "+" : "")}{pointsCount}";
      animatedTextCount.color = pointsCount < 0 ? waterTickColors.waterNegativeColor : waterTickColors.waterPositiveColor;
      animatedTextOutline.effectColor = pointsCount < 0 ? waterTickColors.waterOutlineNegativeColor : waterTickColors.waterOutlinePositiveColor;
      if (onlyAnimation)
      {
        return;
      }

      looseWaterCount.text = pointsCount.ToString();
    }

    public void SetAnimatedText(float pointsCount) {
      UpdateDecreaseWaterCountText(pointsCount);
      animator.SetTrigger("PointsChanged");
    }

    /// <summary>
    /// Only the animated text changes before the trigger.
    /// </summary>
    public void ShowDroppedWaterAnimation(float pointsCount) {
      UpdateDecreaseWaterCountText(pointsCount, true);
      animator.SetTrigger("PointsChanged");
    }

    public void HideAnimatedPoints()
    {
       animatedTextCount.enabled = false;
    }

    private void UpdateCapturedIndicators(Team team) {
      try
      {
        var count = 0;

        foreach (var capturablePointAspect in SharedSingletons.Game.ModeData.CapturablePointsAspects) {
          if (capturablePointAspect.IsCaptured && capturablePointAspect.PointTeam == team) {
            count++;
          }
        }

        // All indicators are reset, then filled from index 0: 2 captured with 4 indicators colors
        // 0 and 1. Any exception here is logged, not thrown.
        for (var i = 0; i < capturedPointIndicators.Length; i++) {
          capturedPointIndicators[i].color = waterTickColors.notCapturedColor;
        }

        for (var i = 0; i < count; i++) {
          var color = isAllyTeamWidget ? waterTickColors.allyCapturedColor : waterTickColors.enemyCapturedColor;
          capturedPointIndicators[i].color = color;
        }
      }
      
                catch (System.Exception e)
                {
                  Debug.LogError(e);
      }
    }

    /// <summary>
    /// Restarts the countdown; fill is the value over baseProgressTime, e.g. 3 of 3 gives 1.
    /// </summary>
    public void SetTickProgress(float nextProgressTime) {
      nextTickProgressTime = nextProgressTime;
      tickProgress.fillAmount = Mathf.Clamp01(nextTickProgressTime / baseProgressTime);
    }

    /// <summary>
    /// Drains only after Initialize and outside preparation: with a 3-second tick, 1.5 s after
    /// SetTickProgress(3) the fill is 0.5, and below zero the clamp holds it at 0.
    /// </summary>
    private void Update() {
      if (isPreparingToBattle) {
        return;
      }

      if (!isActive) {
        return;
      }

      nextTickProgressTime -= Time.deltaTime;
      tickProgress.fillAmount = Mathf.Clamp01(nextTickProgressTime / baseProgressTime);
    }
  }
}
