/*
 * Settings of a sifter that takes a position from the object with GameObjectId, plus a
 * SampleToNavmesh flag.
 */
namespace Core.GameLogic.GameObjects
{
    public partial class ObjectPositionSifterConfig
    {
        public int GameObjectId;

        public bool SampleToNavmesh;
    }
}
