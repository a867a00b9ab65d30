/*
 * Aspect that exposes SetActiveTarget for a point config and reads its
 * ActionOnChangePointLockStateOnDeathConfig through GetConfig. AllAspectsStarted only defers to
 * the base, and Release and SetActiveTarget do no work.
 */
using Core.Aspects.Configs.CaptureConfigs;
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.Aspects.ActionAspects
{
  public class ActionUnlockPointOnDeathAspect : BaseAspect, IUnlockPointOnDeathActionAspect
  {
    private Configs.GameObjectConfig pointConfig;

    private ActionOnChangePointLockStateOnDeathConfig aspectConfig => GetConfig<ActionOnChangePointLockStateOnDeathConfig>();

    public override void AllAspectsStarted()
    {
      base.AllAspectsStarted();
    }

    public override void Release()
    {
    }

    public void SetActiveTarget(Configs.GameObjectConfig newPointConfig)
    {
    }
  }
}
