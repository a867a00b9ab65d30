using Core.Aspects.Configs.CaptureConfigs;
using Core.ComplexValue;

namespace Core.GameLogic.Aspects.CaptureAspects
{
    /// <summary>
    /// A capturer: what it adds to the capture speed of a point, set by its config and the
    /// owner's modifiers.
    /// </summary>
    public class CapturerAspect : BaseAspect, ICapturerAspect
    {
        private readonly ComplexFloatValue captureCoefficient = new ComplexFloatValue(0f);

        private CapturerAspectConfig Config => GetConfig<CapturerAspectConfig>();

        public float CaptureCoefficient => captureCoefficient.CurrentValue;

        public override void StartAspect()
        {
            captureCoefficient.InitializeValue(Config.CaptureCoefficient, Owner.UserId);
        }

        public override void Release()
        {
            captureCoefficient.Release();
        }
    }
}
