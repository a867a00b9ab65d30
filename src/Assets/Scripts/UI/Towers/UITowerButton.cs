/*
 * Drives one tower button in the build bar. Initialize binds it to a tower config, shows a price
 * taken from the tower's upgrade level, and subscribes to container add and remove events so the
 * spawn indicators follow how many of this tower the local user owns. Pointer down, drag and up
 * are passed to BuildableAreasController to run drag-to-build. Update ends a drag whose press was
 * lost and, for low-level players, refreshes a tutorial assistant on a timer. Initialize must run
 * before any pointer event, since those events pass towerConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using JetBrains.Annotations;

using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;

using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.BuildableObjects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using Core.Groups;
using static Core.SharedSingletons;
using Core.Upgrades;
using InGameTutorialsAssistants.AbilityAssistants;

using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Reinforcements;

namespace Assets.Scripts.UI.Towers {
  public class UITowerButton : UIUnlockableButton, IDragHandler, IPointerUpHandler, IPointerDownHandler {
    [SerializeField]
    protected SpawnIndicatorsController spawnIndicatorController;

    [SerializeField]
    private Text costLabel;

    [SerializeField]
    private int maxLevelToShowAssistant = 8;

    [SerializeField]
    private float updateAssistantDelay = 1f;

    private bool draggable;
    private bool isDragging;
    private GameObjectConfig towerConfig;
    private int lastTowersCount;

    [SerializeField]
    private TowersAssistantLogic assistantLogic;

    [SerializeField]
    private GameObject cloudObject;

    private float nextUpdateAssistantTime;
    private bool isSubscribed;

    public event Action<GameObjectConfig, bool> OnTowerButtonClicked;
    
    public bool Draggable {
      get => draggable;
      set => draggable = value;
    }

    protected override void OnInteractableStateChanged(bool isInteractable) {
      base.OnInteractableStateChanged(isInteractable);
      costLabel.enabled = isInteractable;
      if (isInteractable) {
        spawnIndicatorController.Show();
      }
      else {
        spawnIndicatorController.Hide();
      }
    }

    public void Initialize(GameObjectConfig towerType) {
      towerConfig = towerType;
      Initialize(towerConfig.PlayFabId);
      IsInteractable = true;
      var buildableAspect = towerConfig.TryGetAspectConfig<SellObjectAspectConfig>();
      string towerId = towerConfig.PlayFabId;
      if (IsInteractable) {
        try {
          var upgrade = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(towerId);
          // The upgrade value is cast to int, so any fraction is dropped; for example, 149.7
          // becomes a price of 149.
          Price = (int)UpgradesHandler.GetFloatUpgradeValue(upgrade.GetCurrentLevel(), towerId, towerId + "_upgrade", typeof(ISellableAspect));
          costLabel.text = Price.ToString();
        }
        catch {
          Core.Debug.LogError("Error while trying get upgrade for tower with id = " + towerId);
          costLabel.text = buildableAspect.BuyPrice.BaseValue.ToString();
        }

        spawnIndicatorController.Show();
        costLabel.enabled = true;
      }
      else {
        spawnIndicatorController.Hide();
        costLabel.enabled = false;
      }
      
      // Null when there is no local user or the user has no active IUserDataAspect.
      UserDataAspect = Game.InGameUsers?.LocalUser?.UserObject?.GetActiveAspect<IUserDataAspect>();
      InGameObjectsContainer objectsContainer = Game.ModeData.ObjectsContainer;
      if (objectsContainer != null && !isSubscribed) {
        objectsContainer.OnGameObjectAdded += OnGameObjectAdded;
        objectsContainer.OnGameObjectRemoved += OnGameObjectRemoved;
      }
      // Failed-build events carry a tower id; OnShowHint ignores the ones meant for other buttons.
      Game.ModeData.BuildableAreasController.OnFailBuildTowerOnTutor += OnShowHint;
      // Counts towers already on the field, so the indicators are right before any add or remove
      // event arrives.
      CalculateTowersCount();
    }

    private void OnGameObjectAdded(IGameObject element) {
      // Only tower objects cause a recount, and each recount rescans the whole container.
      if (element.GetGroups.Contains(ObjectGroup.Tower)) {
        CalculateTowersCount();
      }
    }

    private void OnGameObjectRemoved(IGameObject element) {
      if (element.GetGroups.Contains(ObjectGroup.Tower)) {
        CalculateTowersCount();
      }
    }

    protected override void OnDestroy() {
      base.OnDestroy();
      var objectsContainer = Game.ModeData?.ObjectsContainer;
      if (objectsContainer != null) {
        objectsContainer.OnGameObjectAdded -= OnGameObjectAdded;
        objectsContainer.OnGameObjectRemoved -= OnGameObjectRemoved;
        isSubscribed = false;
      }
      if (Game.ModeData?.BuildableAreasController != null) {
        Game.ModeData.BuildableAreasController.OnFailBuildTowerOnTutor -= OnShowHint;
      }
    }

    private void OnShowHint(string id) {
      // The hint appears only for players at or below maxLevelToShowAssistant (8 by default) and
      // only when the failed id matches this tower.
      if (PlayFabUserInfoCtrl.currentLevel <= maxLevelToShowAssistant && cloudObject != null && towerConfig.PlayFabId == id) {
        cloudObject.SetActive(true);
        // A layer of -1 with a time of 0 restarts the Show state from its first frame, even while
        // it is already playing.
        cloudObject.GetComponent<Animator>().Play("Show", -1, 0f);
      }
    }

    private bool IsAvailable() {
      return !IsInteractable;
    }

    [UsedImplicitly]
    public void OnPointerDown(PointerEventData eventData) {
      BuildableAreasController.RegisterDownButton(towerConfig);
    }

    public void OnDrag(PointerEventData eventData) {
      // isDragging makes RegisterTouch run once per press, even though OnDrag fires every time the
      // pointer moves.
      if (draggable && !isDragging && BuildableAreasController.IsTowerDrag(towerConfig)) {
        isDragging = true;
        BuildableAreasController.RegisterTouch();
      }
    }

    /// <summary>
    /// Drop and release run on every pointer up, whether or not a drag ever started.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData) {
      isDragging = false;
      BuildableAreasController.OnTowerDrop(towerConfig);
      BuildableAreasController.ReleaseTouch();
    }

    [UsedImplicitly]
    protected void Update() {
      if (!IsInteractable) {
        return;
      }
      // Ends a drag whose pointer-up never arrived. The null event data is safe because
      // OnPointerUp does not read it.
      if (draggable && isDragging && !BuildableAreasController.IsButtonPressed()) {
        OnPointerUp(null);
      }
      // With the default 1 second delay, the assistant updates at most once per second. It is
      // asked to act only when the player can pay and owns fewer than two of this tower.
      if (PlayFabUserInfoCtrl.currentLevel <= maxLevelToShowAssistant && nextUpdateAssistantTime < Time.time) {
        nextUpdateAssistantTime = Time.time + updateAssistantDelay;
        assistantLogic.UpdateLogic(IsEnoughMoney && lastTowersCount < 2);
      }
    }

    /// <summary>
    /// Counts sellable objects with this button's config that the local user owns. The indicators
    /// change only when the count changes; for example, placing a second tower moves it from 1 to 2
    /// and calls EnableSpawnedIndicators(2).
    /// </summary>
    private void CalculateTowersCount() {
      if (!Game.InGameUsers.HasLocalUser) {
        return;
      }

      if (spawnIndicatorController == null) {
        return;
      }

      short localUserId = Game.InGameUsers.LocalUser.UniqueId;
      int towersCount = 0;
      List<ISellableAspect> tower = Game.ModeData.ObjectsContainer.ListOf<ISellableAspect>().ToList();
      for (int i = 0; i < tower.Count; i++) {
        if (tower[i].Owner.GameObjectConfig == towerConfig && tower[i].Owner.UserId == localUserId) {
          towersCount++;
        }
      }

      if (towersCount != lastTowersCount) {
        lastTowersCount = towersCount;
        spawnIndicatorController.EnableSpawnedIndicators(lastTowersCount);
      }
    }

    public void DisableElements() {
      costLabel.enabled = false;
      spawnIndicatorController.Hide();
      // Disabling the component also stops Update, so drags and assistant refreshes are no longer
      // handled.
      enabled = false;
    }

    protected override void OnButtonDown() {
      base.OnButtonDown();
      // Listeners get true when the button is not interactable, which is what IsAvailable returns.
      OnTowerButtonClicked.SafeInvoke(towerConfig, IsAvailable());
    }
  }
}
