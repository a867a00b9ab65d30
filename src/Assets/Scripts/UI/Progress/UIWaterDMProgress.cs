/*
 * Drives the deathmatch water bars. Once a local user exists, it colors the left bar for the local
 * team and the right for the other, finds the mode's CollectedWaterController and, if the win
 * threshold is not known yet, waits for it. It then subscribes to water, modificator and bottle
 * events; each update sets fill, count text and a tick controller animation for the matching side,
 * using lastWatersValues to compute the change since the previous count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using Core;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameModes.DeathMatch;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.Progress {
  public class UIWaterDMProgress : MonoBehaviour {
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
    /// <summary>
    /// Both teams start at zero; each UpdateWaterLevelInformation call overwrites its team's entry,
    /// so the next difference is measured from the latest count.
    /// </summary>
    Dictionary<Team, int> lastWatersValues = new Dictionary<Team, int>() { { Team.Team0, 0 }, { Team.Team1, 0 } };

    private CollectedWaterController waterTicksController;
    /// <summary>
    /// initialized keeps Initialize from running twice, since Awake and OnEnable both start the
    /// coroutine; isInited keeps OnWaterForWinDeserialized from subscribing twice.
    /// </summary>
    private bool initialized;
    private bool isInited;
    protected void Awake() {
      StartCoroutine(InitializeCoroutine());
    }

    protected void OnEnable() {
      StartCoroutine(InitializeCoroutine());
    }

    private IEnumerator InitializeCoroutine() {
      // Polls once per frame until the local user exists, because sides and colors depend on its
      // team.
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
      // The local team always takes the left bar: a Team0 player gets team1Color on the left and
      // team2Color on the right, and a Team1 player gets them swapped.
      var leftProgressBarColor = localUserTeam == Team.Team0 ? team1Color : team2Color;
      var rightProgressBarColor = localUserTeam == Team.Team0 ? team2Color : team1Color;

      leftProgressBar.color = leftProgressBarColor;
      rightProgressBar.color = rightProgressBarColor;

      waterTicksController = ((DeathMatchMode)SharedSingletons.Game.ModeData).WaterController;
      if (waterTicksController == null) {
        Debug.LogError("Can't find deathmatch game mode!");
        return;
      }

      // A threshold of zero or less means it has not arrived yet, so setup waits for the event;
      // otherwise it runs at once with the known value.
      if (waterTicksController.MaxWaterCountToWin <= 0) {
        waterTicksController.OnWaterForWinDeserialized += OnWaterForWinDeserialized;
        return;
      }

      OnWaterForWinDeserialized(waterTicksController.MaxWaterCountToWin);
    }

    /// <summary>
    /// Reseeds the stored counts on every call, so the first update afterwards passes a difference
    /// of zero.
    /// </summary>
    private void OnWaterForWinDeserialized(int count) {
      lastWatersValues[Team.Team0] = waterTicksController.Team0WaterCount;
      lastWatersValues[Team.Team1] = waterTicksController.Team1WaterCount;

      if (!isInited) {
        waterTicksController.OnTeamWaterCountChanged += UpdateWaterInformation;
        UpdateWaterInformation(waterTicksController.Team0WaterCount, waterTicksController.Team1WaterCount);
        waterTicksController.OnModificatorsChanged += OnModificatorsChanged;
        waterTicksController.OnBottlePickedUp += OnBottlePickedUp;

        UIBattleManager.Instance.ImageManager.SetWaterImagesDestinations(
          leftProgressBar.rectTransform.position,
          rightProgressBar.rectTransform.position);
        allyTickController.Initialize(waterTicksController.UpdateDelay, 0);
        enemyesTickController.Initialize(waterTicksController.UpdateDelay, 0);
        allyTickController.UpdateCapturedIndicatorsSharedLogic();
        enemyesTickController.UpdateCapturedIndicatorsSharedLogic();

        isInited = true;
      }
    }

    /// <summary>
    /// Bottle pickups move bars and counts without restarting the tick bar; the difference is shown
    /// only as animated text.
    /// </summary>
    private void OnBottlePickedUp(int firstTeamBottlesCount, int secondTeamBottlesCount) {
      UpdateWaterLevelInformation(Team.Team0, firstTeamBottlesCount,
        firstTeamBottlesCount - lastWatersValues[Team.Team0], false);

      UpdateWaterLevelInformation(Team.Team1, secondTeamBottlesCount,
        secondTeamBottlesCount - lastWatersValues[Team.Team1], false);
    }

    /// <summary>
    /// Each team's modificator is scaled by WaterCountPerPoint, e.g. 2 × 5 gives 10, and sent to
    /// the ally widget for the local team or to the enemy widget for any other key.
    /// </summary>
    private void OnModificatorsChanged(Dictionary<Team, int> modificators) {
      foreach (var keyValuePair in modificators) {
        if (keyValuePair.Key == SharedSingletons.Game.InGameUsers.LocalUser.Team) {
          allyTickController.UpdateDecreaseWaterCountText(keyValuePair.Value * waterTicksController.WaterCountPerPoint);
        }
        else {
          enemyesTickController.UpdateDecreaseWaterCountText(keyValuePair.Value * waterTicksController.WaterCountPerPoint);
        }
      }
    }

    private void UpdateWaterInformation(int firstTeamWaterCount, int secondTeamWaterCount) {
      UpdateWaterLevelInformation(Team.Team0, firstTeamWaterCount,
        firstTeamWaterCount - lastWatersValues[Team.Team0], true);

      UpdateWaterLevelInformation(Team.Team1, secondTeamWaterCount,
        secondTeamWaterCount - lastWatersValues[Team.Team1], true);
    }

    /// <summary>
    /// The local team feeds the left bar and ally widget, any other team the right bar and enemy
    /// widget. Fill is count over MaxWaterCountToWin clamped to 0..1: 30 of 120 fills a quarter,
    /// 150 of 120 fills fully.
    /// </summary>
    private void UpdateWaterLevelInformation(Team elementTeam, int waterCount, int difference, bool showAnimation) {
      lastWatersValues[elementTeam] = waterCount;

      if (elementTeam == SharedSingletons.Game.InGameUsers.LocalUser.Team) {
        leftProgressBar.fillAmount = Mathf.Clamp01(((float)waterCount / waterTicksController.MaxWaterCountToWin));
        leftCount.text = waterCount.ToString();

        // With animation, the tick bar restarts at a full UpdateDelay and both texts show the
        // difference; without it, only the animated text and trigger change.
        if (showAnimation) {
          allyTickController.SetTickProgress(waterTicksController.UpdateDelay);
          allyTickController.SetAnimatedText(difference);
        }
        else {
          allyTickController.ShowDroppedWaterAnimation(difference);
        }
      }
      else {
        rightProgressBar.fillAmount = Mathf.Clamp01((float)waterCount / waterTicksController.MaxWaterCountToWin);
        rightCount.text = waterCount.ToString();

        if (showAnimation) {
          enemyesTickController.SetTickProgress(waterTicksController.UpdateDelay);
          enemyesTickController.SetAnimatedText(difference);
        }
        else {
          enemyesTickController.ShowDroppedWaterAnimation(difference);
        }
      }
    }

    protected void OnDestroy() {
      if (waterTicksController != null) {
        waterTicksController.OnTeamWaterCountChanged -= UpdateWaterInformation;
        waterTicksController.OnModificatorsChanged -= OnModificatorsChanged;
        waterTicksController.OnBottlePickedUp -= OnBottlePickedUp;
        waterTicksController.OnWaterForWinDeserialized -= OnWaterForWinDeserialized;
      }
    }
  }
}
