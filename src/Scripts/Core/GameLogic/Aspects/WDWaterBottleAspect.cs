using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;

namespace Scripts.Core.GameLogic.Aspects
{
    /// <summary>
    /// A water bottle set up by WDWaterBottleAspectConfig: it syncs as WaterBottleAspect does and
    /// takes its capture time from its own config.
    /// </summary>
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Projectile)]
    public class WDWaterBottleAspect : WaterBottleAspect
    {
        private WDWaterBottleAspectConfig Config => GetConfig<WDWaterBottleAspectConfig>();

        public override float MaxCaptureProgress => Config.CaptureBottleTime;
    }
}
