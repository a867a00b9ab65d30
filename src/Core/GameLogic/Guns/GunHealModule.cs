using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// Heal gun module, the healing twin of GunToTargetDamageModule: it works on the current
    /// target, and the raycast requirement is copied from the config at construction. As for the
    /// direct-hit module, the healing itself is dealt by the match server, so a shot adds no work
    /// here.
    /// </summary>
    public class GunHealModule : GunDamageModule
    {
        private bool requerRayCast;

        public GunHealModule(GunHealModuleConfig config, IGun gun, GameObjects.IGameObject owner, float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            requerRayCast = config.RequerRayCast;
        }

        public override void MakeShoot(Vector3 direction)
        {
        }
    }
}
