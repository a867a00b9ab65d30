using Core.ComplexValue;
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    public class StopHealAffector : BaseAffector<StopHealAffectorConfig>
    {
        /// <summary>
        /// Starts at 0, so while it stays 0 any heal passed to OnBeforeHeal is reduced to nothing.
        /// </summary>
        private ComplexFloatValue healModificator { get; } = new ComplexFloatValue(0);

        public StopHealAffector(StopHealAffectorConfig config) : base(config)
        {

        }

        protected override void CustomStart()
        {

        }

        protected void OnBeforeHeal(ContextFloatValue heal, IGameObject creator, IGameObject target)
        {
            // Scales the incoming heal in place; a null heal is left alone.
            heal?.SetValue(heal.Value * healModificator.CurrentValue);
        }

        protected override void CustomUpdate()
        {

        }

        protected override void CustomDispose()
        {

        }
    }
}
