/*
 * Implements one reinforcement purchase button. Initialize loads the reinforcement config, shows
 * its upgraded price and the spawn indicators, and subscribes to the mode's object container.
 * Whenever a reinforcement object is added or removed, the button recounts this player's spawned
 * copies. That count feeds the spawn indicators and, for low-level players, a tutorial assistant
 * polled on a timer. The button also forwards route and spawn setup to its route controller and
 * that controller's spawn buttons. It unsubscribes from the container on destroy.
 */
using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Extensions;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.Groups;
using Core.Matchmaking;
using Core.Upgrades;
using Core.Upgrades.Configs;
using InGameTutorialsAssistants.AbilityAssistants;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Reinforcements
{
    public class UIReinforcementButton : UIUnlockableButton
    {
        [SerializeField] private Text cost;
        [SerializeField] protected SpawnIndicatorsController spawnIndicatorController;
        [SerializeField] private UIReinforcementRouteController routeController;
        

        private string ReinforcementId { get; set; }
        private GameObjectConfig buyableObjectConfig;
        
        /// <summary>
        /// Last counted number of this player's spawned objects with this config. Indicators are
        /// recolored only when a recount differs.
        /// </summary>
        private int lastReinforcementsCount;
        /// <summary>
        /// Guards against subscribing twice if Initialize runs more than once.
        /// </summary>
        private bool isSubscribed = false;
        private float nextCalculateReinforcementsTime = 0;

        /// <summary>
        /// Players at or below this level see the reinforcement assistant.
        /// </summary>
        [SerializeField] private int maxLevelToShowAssistant = 8;
        
        [SerializeField] private ReinforcementsAssistantLogic assiatantLogic;

        private float nextUpdateAssistantTime = 0f;
        /// <summary>
        /// Seconds between assistant updates, so the assistant is not refreshed every frame.
        /// </summary>
        private float updateAssistantDelay = 1.3f;
        
        protected override void OnInteractableStateChanged(bool isInteractable)
        {
            base.OnInteractableStateChanged(isInteractable);
            
            cost.enabled = isInteractable;
        }

        public override void Initialize(string id)
        {
            base.Initialize(id);

            ReinforcementId = id;

            IsInteractable = true;

            buyableObjectConfig = Core.SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(id);
            var sellObjectAspectConfig = buyableObjectConfig.TryGetAspectConfig<SellObjectAspectConfig>();
            
            // The upgrade lookup may throw. On failure the base buy price from the sell aspect
            // config is shown instead.
            try
            {
                var reinforcementCharacteristicValue = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(id);
                    
                // The price is the cost value at the current upgrade level for this id, truncated
                // to int.
                Price = (int) UpgradesHandler.GetFloatUpgradeValue(reinforcementCharacteristicValue.GetCurrentLevel(), id,
                    $"{ id }_upgrade", typeof(ISellableAspect), (int)UpgradeLevel.Current, (int)SellableConfigLevel.Cost);

                cost.text = Price.ToString();
            }
            catch
            {
                Core.Debug.LogError($"Error while trying get upgrade for reinforcement with id = {id}");
                cost.text = sellObjectAspectConfig.BuyPrice.BaseValue.ToString();
            }
            

            spawnIndicatorController.Show();
            
            // Null when there is no local user; the null-conditional chain avoids an exception in
            // that case.
            UserDataAspect = Core.SharedSingletons.Game.InGameUsers?.LocalUser?.UserObject?.GetActiveAspect<IUserDataAspect>();

            SetButtonState();
            
            var objContainer = Core.SharedSingletons.Game.ModeData.ObjectsContainer;

            if (objContainer != null && !isSubscribed)
            {
                objContainer.OnGameObjectAdded += OnGameObjectAdded;
                objContainer.OnGameObjectRemoved += OnGameObjectRemoved;
                isSubscribed = true;
            }

            UpdateReinforcementsInfo();
        }

        private void OnGameObjectAdded(IGameObject element)
        {
            if ((element).GetGroups.Contains(ObjectGroup.Reinforcement))
                UpdateReinforcementsInfo();
        }

        private void OnGameObjectRemoved(IGameObject element)
        {
            if ((element).GetGroups.Contains(ObjectGroup.Reinforcement))
                UpdateReinforcementsInfo();
        }

        private void Update()
        {
            // Hint the assistant only when the player can afford the reinforcement and has fewer
            // than 2 of it spawned. For example, 1 spawned with enough money passes true.
            if(PlayFabUserInfoCtrl.currentLevel <= maxLevelToShowAssistant && nextUpdateAssistantTime < Time.time)
            {
                nextUpdateAssistantTime = Time.time + updateAssistantDelay;

                assiatantLogic.UpdateLogic(IsEnoughMoney && lastReinforcementsCount < 2);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            var objContainer = Core.SharedSingletons.Game.ModeData?.ObjectsContainer;

            if (objContainer != null)
            {
                objContainer.OnGameObjectAdded -= OnGameObjectAdded;
                objContainer.OnGameObjectRemoved -= OnGameObjectRemoved;
                isSubscribed = false;
            }
        }

        public override void ShowAsPreview()
        {
            cost.gameObject.SetActive(false);
            routeController.Hide();
            spawnIndicatorController.Hide();

            // A preview shows the icon unlocked and untinted, without cost, route or indicators.
            lockedIconColor = Color.white;
            IsLocked = false;
        }

        public void ChangeRouteStatus()
        {
            routeController.ChangeStatus();
        }

        public void SetSpawnReinforcementButtons(string reinId)
        {
            foreach (var button in routeController.ReinforcementsButtons)
            {
                button.SetReinforcement(reinId);
            }
        }

        /// <summary>
        /// Out-of-range indexes and null entries are ignored.
        /// </summary>
        public void SetReinforcementButtonsInRouteController(int index, bool state)
        {
            if (index < routeController.ReinforcementsButtons.Length && routeController.ReinforcementsButtons[index] != null)
                routeController.ReinforcementsButtons[index].gameObject.SetActive(state);
        }

        public void SetSpawnReinforcementButtonsAndCheckStatus(string reinId)
        {
            foreach (var button in routeController.ReinforcementsButtons)
            {
                if (button.gameObject.activeSelf)
                    button.SetReinforcement(reinId);
            }
        }

        protected bool IsAvailable()
        {
            return false;
        }

        private void UpdateReinforcementsInfo()
        {
            if (!Core.SharedSingletons.Game.InGameUsers.HasLocalUser)
            {
                return;
            }
            
            if(spawnIndicatorController == null)
            {
                return;
            }
            

            var localUser = Core.SharedSingletons.Game.InGameUsers.LocalUser;

            int localUserId = localUser.UniqueId;
            int reinforcementsCount = 0;
            
            // Counts sellable objects built from the same config and owned by the local user. For
            // example, two of this player's copies plus one of another player's gives 2.
            foreach (var sellable in Core.SharedSingletons.Game.ModeData.ObjectsContainer.ListOf<ISellableAspect>())
            {
                if (sellable.Owner.GameObjectConfig == buyableObjectConfig && sellable.Owner.UserId == localUserId)
                {
                    reinforcementsCount++;
                }
            }

            if (reinforcementsCount != lastReinforcementsCount)
            {
                lastReinforcementsCount = reinforcementsCount;
                spawnIndicatorController.EnableSpawnedIndicators(lastReinforcementsCount);
            }
        }

        /// <summary>
        /// Disabling the component also stops Update, so the assistant is no longer polled.
        /// </summary>
        public void DisableElements()
        {
            cost.enabled = false;
            spawnIndicatorController.Hide();
            enabled = false;
        }
    }
}
