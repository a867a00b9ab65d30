/*
 * Drives the water-defence bars. Once a local user exists, it colors the left bar for the local
 * team and the right for the other, subscribes to the mode's WaterTicksController and draws the
 * current state. Each update walks TeamWaters and sets, per team, the bar fill against
 * BaseWaterCount, the count text, the missed-unit icons and the tick controller text, and animates
 * only on water count changes. Tick controllers are set up at init and again whenever base info
 * arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using Core;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameModes.WaterDefence;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Progress {
  public class UIWaterProgress : MonoBehaviour {
    [SerializeField]
    private Image leftProgressBar;
    [SerializeField]
    private Image rightProgressBar;

    [SerializeField]
    [FormerlySerializedAs("blueCount")]
    private Text leftCount;

    [SerializeField]
    [FormerlySerializedAs("orangeCount")]
    private Text rightCount;

    [SerializeField]
    private Color team1Color = Color.blue;

    [SerializeField]
    private Color team2Color = Color.yellow;

    public UIWaterTickController allyTickController;
    public UIWaterTickController enemyesTickController;

    public UIMissedUnits allyMissedUnits;
    public UIMissedUnits enemyesMissedUnits;

    /// <summary>
    /// Guards Initialize, since Awake and OnEnable both start the coroutine and OnEnable runs again
    /// on each re-enable.
    /// </summary>
    private bool initialized;

    protected void Awake() {
      StartCoroutine(InitializeCoroutine());
    }

    protected void OnEnable() {
      StartCoroutine(InitializeCoroutine());
    }

    private IEnumerator InitializeCoroutine() {
      while (!SharedSingletons.Game.InGameUsers.HasLocalUser) {
        yield return new WaitForEndOfFrame();
      }

      Initialize();
    }

    private void Initialize() {
      if (initialized) {
        return;
      }

      initialized = true;
      
      var localUserTeam = SharedSingletons.Game.InGameUsers.LocalUser.Team;
      var leftProgressBarColor = localUserTeam == Team.Team0 ? team1Color : team2Color;
      var rightProgressBarColor = localUserTeam == Team.Team0 ? team2Color : team1Color;

      leftProgressBar.color = leftProgressBarColor;
      rightProgressBar.color = rightProgressBarColor;

      // The cast throws if ModeData is not a WaterDefenceMode.
      var waterTickController = ((WaterDefenceMode)SharedSingletons.Game.ModeData).WaterTicksController;
      waterTickController.OnWaterCountChanged += UpdateWaterInformation;
      waterTickController.OnModificatorsCountChanged += UpdateModificatorsCount;
      // Draws the current state at once, with animation, before any change event fires.
      UpdateWaterInformation(waterTickController, true);
      // Base info can arrive later; the handler then re-runs tick controller setup with the
      // updated tick time and loss.
      waterTickController.OnBaseInfoDeserialized += OnBaseInfoDeserialized;
      
      UIBattleManager.Instance.ImageManager.SetWaterImagesDestinations(
        leftProgressBar.rectTransform.position,
        rightProgressBar.rectTransform.position);
      
      allyTickController.Initialize(waterTickController.WaterTickTime, waterTickController.BaseWaterLossPerTick);
      enemyesTickController.Initialize(waterTickController.WaterTickTime, waterTickController.BaseWaterLossPerTick);
    }

    private void OnBaseInfoDeserialized() {
      var waterTickController = ((WaterDefenceMode)SharedSingletons.Game.ModeData).WaterTicksController;
      allyTickController.Initialize(waterTickController.WaterTickTime, waterTickController.BaseWaterLossPerTick);
      enemyesTickController.Initialize(waterTickController.WaterTickTime, waterTickController.BaseWaterLossPerTick);
    }

    private void UpdateWaterInformation(WaterTicksController waterTicksController, bool showAnimation)
    {
      foreach (var keyValuePair in waterTicksController.TeamWaters) {
        UpdateWaterLevelInformation(waterTicksController, keyValuePair.Key, keyValuePair.Value, showAnimation);
      }
    }

    /// <summary>
    /// Modificator changes redraw every team without animation, so the tick bar keeps running and
    /// only the texts change.
    /// </summary>
    private void UpdateModificatorsCount(WaterTicksController waterTicksController) {
      foreach (var keyValuePair in waterTicksController.TeamWaters) {
        UpdateWaterLevelInformation(waterTicksController, keyValuePair.Key, keyValuePair.Value, false);
      }
    }

    protected void OnDestroy() {
      // The ?. covers a null ModeData; a ModeData of another mode type still makes the cast throw.
      var waterTickController = ((WaterDefenceMode)SharedSingletons.Game.ModeData)?.WaterTicksController;

      if (waterTickController != null) {
        waterTickController.OnWaterCountChanged -= UpdateWaterInformation;
        waterTickController.OnModificatorsCountChanged -= UpdateModificatorsCount;
        waterTickController.OnBaseInfoDeserialized -= OnBaseInfoDeserialized;
      }
    }

    private void UpdateWaterLevelInformation(WaterTicksController waterTickController, Team elementTeam, TeamWaterElement teamWaterElement, bool showAnimation) {
      // The per-tick change shown to the player comes from the team element, given the base loss
      // per tick.
      var animatedValue = teamWaterElement.CalculateSubstractValue(waterTickController.BaseWaterLossPerTick);

      // The local team goes to the left bar and ally widgets, any other team to the right.
      // Example: 50 water of a base of 200 gives a fill of 0.25.
      if (elementTeam == SharedSingletons.Game.InGameUsers.LocalUser.Team) {
        leftProgressBar.fillAmount = Mathf.Clamp01(((float)teamWaterElement.WaterCount / waterTickController.BaseWaterCount));
        leftCount.text = teamWaterElement.WaterCount.ToString();
        // One missed-unit icon per loss modificator; the boolean tells UIMissedUnits which side's
        // commentator cue to play.
        allyMissedUnits.ChangeUnitsCounts(teamWaterElement.LossModificators.Count, true);

        // With animation, the tick bar resets to a full WaterTickTime and the trigger fires;
        // otherwise only the texts are rewritten.
        if (showAnimation) {
          allyTickController.SetTickProgress(waterTickController.WaterTickTime);
          allyTickController.SetAnimatedText(animatedValue);
        }
        else {
          allyTickController.UpdateDecreaseWaterCountText(animatedValue);
        }
      }
      else {
        rightProgressBar.fillAmount = Mathf.Clamp01((float)teamWaterElement.WaterCount / waterTickController.BaseWaterCount);
        rightCount.text = teamWaterElement.WaterCount.ToString();
        enemyesMissedUnits.ChangeUnitsCounts(teamWaterElement.LossModificators.Count, false);

        if (showAnimation) {
          enemyesTickController.SetTickProgress(waterTickController.WaterTickTime);
          enemyesTickController.SetAnimatedText(animatedValue);
        }
        else {
          enemyesTickController.UpdateDecreaseWaterCountText(animatedValue);
        }
      }
    }
  }
}
