using System;
using Assets.Scripts.UI.Reinforcements;
using Assets.Scripts.UI.Towers;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Tutorial.UGUI
{
    /// <summary>
    /// The equipment the battle HUD shows, taken from the current player unit: its weapons, and the buttons of the
    /// towers and reinforcements that the player brings.
    /// </summary>
    public class EquipmentController
    {
        private readonly ReinforcementController reinforcementController;
        private readonly Func<int, RectTransform> reinforcementSlot;

        /// <summary>The HUD's reinforcement buttons and its slots for them, by index; none in a HUD without them.</summary>
        public EquipmentController(ReinforcementController reinforcementController, Func<int, RectTransform> reinforcementSlot)
        {
            this.reinforcementController = reinforcementController;
            this.reinforcementSlot = reinforcementSlot;
        }

        /// <summary>
        /// Weapons of the shown unit; null while there is no unit.
        /// </summary>
        public IFireControlAspect WeaponController { get; private set; }

        /// <summary>
        /// The unit's weapons, the tower buttons, and a reinforcement button for each of the unit's reinforcements, in
        /// the slots one after another.
        /// </summary>
        public void ReinitEquipment(IGameObject unit)
        {
            WeaponController = unit?.GetActiveAspect<IFireControlAspect>();
            UITowerBuildingManager.instance?.RecreateTowersButtons();
            int slot = 0;
            reinforcementController?.CreateAndInitializeReinforcmentButtons(() => reinforcementSlot(slot++), unit);
        }
    }
}
