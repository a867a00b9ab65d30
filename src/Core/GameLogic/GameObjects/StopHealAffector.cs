/*
 * Affector that acts only through OnBeforeHeal, which rescales each heal by a value set up in
 * CustomStart. Its update and dispose hooks are empty.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    public class StopHealAffector : BaseAffector<StopHealAffectorConfig>
    {
        /// <summary>
        /// Takes the config's multiplier on start; any heal passed to OnBeforeHeal is scaled by it.
        /// </summary>
        private ComplexFloatValue healModificator { get; } = new ComplexFloatValue(0);

        public StopHealAffector(StopHealAffectorConfig config) : base(config)
        {

        }

        protected override void CustomStart()
        {
            // Without a caster, the default user id is passed.
            healModificator.InitializeValue(Config.HealModificator, Caster?.UserId ?? default);
        }

        protected void OnBeforeHeal(ContextFloatValue heal, IGameObject creator, IGameObject target)
        {
            // A null heal is skipped. A heal of 100 with a multiplier of 0.5 becomes 50, and with
            // a multiplier of 0 it becomes 0.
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
