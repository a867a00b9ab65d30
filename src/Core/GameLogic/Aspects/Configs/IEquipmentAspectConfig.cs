/*
 * Exposes the default gun config that an equipment aspect config supplies.
 */
using Core.GameLogic.Guns;

namespace Core.GameLogic.Aspects.Configs
{
    public interface IEquipmentAspectConfig
    {
        GunConfig DefaultGunConfig { get; }
    }
}
