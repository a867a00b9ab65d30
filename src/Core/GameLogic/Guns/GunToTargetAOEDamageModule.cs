/*
 * Variant of the to-target damage module that keeps its AOE config after passing every argument to
 * GunToTargetDamageModule. Because it overrides nothing, its shooting behaviour comes from the
 * base class.
 */
namespace Core.GameLogic.Guns
{
    public class GunToTargetAOEDamageModule : GunToTargetDamageModule
    {
        GunToTargetAOEDamageModuleConfig config;

        public GunToTargetAOEDamageModule(GunToTargetAOEDamageModuleConfig config, IGun gun, GameObjects.IGameObject owner, float damageModificator) : base(config, gun, owner, damageModificator)
        {
            this.config = config;
        }
    }
}
