using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Patterns;
using Assets.Scripts.UI.Towers;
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

        public UIAbilityController UIAbilityController => uiAbilityController;

        public EquipmentController EquipmentController { get; } = new EquipmentController();

        /// <summary>
        /// Equips the HUD for the local user's current player unit: weapons, ability buttons and
        /// tower buttons. Without a unit the weapons and abilities are cleared.
        /// </summary>
        public void InitAll()
        {
            var userObject = SharedSingletons.Game.InGameUsers.LocalUser?.UserObject;
            var unit = userObject?.GetActiveAspect<IUnitRespawnControlAspect>()?.GetDependentObject(UserUnitRespawnType.Player);

            EquipmentController.ReinitEquipment(unit);
            uiAbilityController.RecreateAbilityButtons(unit);
            UITowerBuildingManager.instance?.RecreateTowersButtons();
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
