/*
 * Builds the reinforcement buttons for a unit. It destroys any previous buttons, reads the
 * reinforcement configs from the unit's equipment aspect, spawns one button per config into the
 * next free slot, and records each button for later cleanup. In water defence and death match,
 * reinforcements listed among the mode's attack reinforcements get a route toggle on the slot
 * instead of the normal binding. All other reinforcements go through the slots elements manager.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using System;
using Core.Network;
using Core.UI.SlotsElements;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Patterns;

namespace Assets.Scripts.UI.Reinforcements
{
    public class ReinforcementController : MonoBehaviour
    {        
        /// <summary>
        /// Can be called again for a new unit because the old buttons are destroyed first. A null
        /// unit, or one without an equipment aspect, ends up with no reinforcement buttons.
        /// </summary>
        public void CreateAndInitializeReinforcmentButtons(Func<RectTransform> getNextEmptySlot, IGameObject unitObject)
        {
            // Уничтожаем старые кнопки призыва подкреплений.
            if (reinforcementButtons != null)
            {
                foreach (var reinforcementButton in reinforcementButtons)
                {
                    Destroy(reinforcementButton.gameObject);
                }
                
                reinforcementButtons.Clear();
            }

            var equipmentAspect = unitObject?.GetActiveAspect<IEquipmentAspect>();
            if (equipmentAspect == null)
            {
                return;
            }
            
            InitReinforcements(getNextEmptySlot, equipmentAspect.GetReinforcements());
        }

        private void InitReinforcements(Func<RectTransform> getNextEmptySlot, GameObjectConfig[] newReinforcements)
        {
            foreach (var reinforcement in newReinforcements)
            {
                if (reinforcement == null)
                {
                    Core.Debug.LogErrorUI("NULL REINFORCEMENT CONFIG");
                    continue;
                }

                // Called once per non-null config, so the provider must yield enough empty slots.
                // Null configs are logged and use no slot.
                var slot = getNextEmptySlot();

                // Спавним кнопку призыва.
                var reinforcementButton = SingletonMonobehaviour<UIBattleManager>.Instance.ButtonFactory.GetReinforcementButton(reinforcement.playFabId);
                slot.AddInChildren(reinforcementButton);

                // Записываем созданные кнопки в лист подкреплений, чтобы можно было потом уничтожить, если это понадобится.
                reinforcementButtons.Add(reinforcementButton);

                // The SlotButtonElement sits on the slot's parent, not on the slot itself.
                var slotButton = slot.parent.GetComponent<SlotButtonElement>();

                var matchType = Core.SharedSingletons.NetworkController.ServerController.CurrentServer.GetMatchType();

                if (matchType.Equals(Core.Matchmaking.MatchType.WaterDefence) || 
                    matchType.Equals(Core.Matchmaking.MatchType.DeathMatch))
                {
                    var inGameModeTotalConfig = Core.SharedSingletons.Game.ModeData.TotalConfig;

                    if (inGameModeTotalConfig.ContainsInConfigs(
                            reinforcement.PlayFabId,inGameModeTotalConfig.AttackReinforcements))
                    {
                        // Clear the slot button before attaching the route toggle to its release
                        // event.
                        slotButton.Clear();
                        slotButton.OnUp += (s) => { reinforcementButton.ChangeRouteStatus(); };

                        if (matchType.Equals(Core.Matchmaking.MatchType.DeathMatch))
                        {
                            // In death match the route button at index 1 is hidden first, so only
                            // the still-active route buttons receive the reinforcement id.
                            reinforcementButton.SetReinforcementButtonsInRouteController(1, false);
                            reinforcementButton.SetSpawnReinforcementButtonsAndCheckStatus(
                                reinforcement.PlayFabId);
                        }
                        else
                        {
                            reinforcementButton.SetSpawnReinforcementButtons(reinforcement.PlayFabId);
                        }

                        // Skip the generic slot binding below for route-based reinforcements.
                        continue;
                    }
                }
                
                Core.Client.UiManager.SlotsElementsManager.SetButtonSlotByType(slotButton, SlotsButtonsType.Reinforcements, reinforcement.playFabId);
            }
        }

        private List<UIReinforcementButton> reinforcementButtons = new List<UIReinforcementButton>();
    }
}
