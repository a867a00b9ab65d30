/*
 * Affector that feeds the config's IsHideVisual and IsHideHealthBar flags into its owner while
 * active. On start it wraps each flag in a TurnOn BoolModificator and adds it to the owner's
 * IVisualAspect.HideVisual and IHealthVisualAspect.HideHealthModoficator; on dispose it removes
 * those same instances. The modificators are kept in fields because removal is passed the exact
 * objects that were added, so start must run before dispose.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.HealthAspects;


namespace Core.GameLogic.GameObjects
{
    public class HideVisualAffector : BaseAffector<HideVisualAffectorConfig>
    {
        private readonly IGameObject owner;

        private BoolModificator increaseModificatorVisual;
        private BoolModificator increaseModificatorHealthBar;

        public HideVisualAffector(HideVisualAffectorConfig config, IGameObject owner) : base(config)
        {
            this.owner = owner;
        }


        protected override void CustomStart()
        {
            increaseModificatorVisual = new BoolModificator(LogicalModificationType.TurnOn, Config.IsHideVisual);
            increaseModificatorHealthBar = new BoolModificator(LogicalModificationType.TurnOn, Config.IsHideHealthBar);

            // Both aspects must be active on the owner here: if GetActiveAspect returns null, the
            // property access throws.
            owner.GetActiveAspect<IVisualAspect>().HideVisual.AddModificator(increaseModificatorVisual);
            owner.GetActiveAspect<IHealthVisualAspect>().HideHealthModoficator.AddModificator(increaseModificatorHealthBar);
        }

        protected override void CustomUpdate()
        {

        }

        protected override void CustomDispose()
        {
            
            // The aspects are looked up again rather than cached, so they must still be active on
            // the owner at dispose time.
            owner.GetActiveAspect<IVisualAspect>().HideVisual.RemoveModificator(increaseModificatorVisual);
            owner.GetActiveAspect<IHealthVisualAspect>().HideHealthModoficator.RemoveModificator(increaseModificatorHealthBar);
        }
    }
}
