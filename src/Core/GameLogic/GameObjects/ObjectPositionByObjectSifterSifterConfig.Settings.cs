/*
 * Settings of a sifter that takes its position from the object that TargetSifter finds, plus a
 * SampleToNavmesh flag.
 */
namespace Core.GameLogic.GameObjects
{
    public partial class ObjectPositionByObjectSifterSifterConfig
    {
        public ContextSiftterIGameObjectConfig TargetSifter;

        public bool SampleToNavmesh;
    }
}
