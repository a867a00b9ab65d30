using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;

namespace Tutorial.UGUI
{
    /// <summary>
    /// The equipment the battle HUD shows, taken from the current player unit.
    /// </summary>
    public class EquipmentController
    {
        /// <summary>
        /// Weapons of the shown unit; null while there is no unit.
        /// </summary>
        public IFireControlAspect WeaponController { get; private set; }

        public void ReinitEquipment(IGameObject unit)
        {
            WeaponController = unit?.GetActiveAspect<IFireControlAspect>();
        }
    }
}
