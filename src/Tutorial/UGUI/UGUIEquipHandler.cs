using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Patterns;
using Assets.Scripts.UI.Reinforcements;
using Core;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Tutorial.UGUI
{
    /// <summary>
    /// Equipment part of the battle HUD, beside the battle UI manager: the ability buttons, the
    /// weapons of the shown unit and the objects of the equipment HUD.
    /// </summary>
    public class UGUIEquipHandler : SingletonMonobehaviour<UGUIEquipHandler>
    {
        [SerializeField] private UIAbilityController uiAbilityController;
        [SerializeField] private GameObject[] hudObjects;
        [SerializeField] private ReinforcementController reinforcementController;
        [SerializeField] private RectTransform[] reinforcementSlots;

        private EquipmentController equipmentController;

        public UIAbilityController UIAbilityController => uiAbilityController;

        public EquipmentController EquipmentController => equipmentController ?? (equipmentController = new EquipmentController(reinforcementController, slot => reinforcementSlots[slot]));

        /// <summary>
        /// Equips the HUD for the local user's current player unit: weapons, tower and reinforcement
        /// buttons, and ability buttons. Without a unit the weapons and abilities are cleared.
        /// </summary>
        public void InitAll()
        {
            var userObject = SharedSingletons.Game.InGameUsers.LocalUser?.UserObject;
            var unit = userObject?.GetActiveAspect<IUnitRespawnControlAspect>()?.GetDependentObject(UserUnitRespawnType.Player);

            EquipmentController.ReinitEquipment(unit);
            uiAbilityController.RecreateAbilityButtons(unit);
        }

        public void DisableHud()
        {
            foreach (var hudObject in hudObjects)
            {
                hudObject.SetActive(false);
            }
        }
    }
}
