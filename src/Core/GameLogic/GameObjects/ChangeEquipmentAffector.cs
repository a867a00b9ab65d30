/*
 * Affector for ChangeEquipmentAffectorConfig whose start, update and dispose hooks have empty
 * bodies, so it runs only BaseAffector's lifetime, caster and stacking logic; it declares an
 * equipment-aspect field.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.GameObjects
{
    public class ChangeEquipmentAffector : BaseAffector<ChangeEquipmentAffectorConfig>
    {
        private IEquipmentAspect equipmentAspect;
        
        public ChangeEquipmentAffector(ChangeEquipmentAffectorConfig config) : base(config)
        {
        }

        protected override void CustomStart()
        {
        }

        protected override void CustomUpdate()
        {
        }

        protected override void CustomDispose()
        {
        }
    }
}
