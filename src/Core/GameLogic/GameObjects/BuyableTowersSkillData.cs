/*
 * Plain data holder for a tower type id together with its node id and buildable area id, all
 * filled by the constructor.
 */
namespace Core.GameLogic.GameObjects
{
    public class BuyableTowersSkillData
    {
        public string TypeId;
        public int NodeId;
        public int BuildableAreaId;

        public BuyableTowersSkillData(string typeId, int nodeId, int buildableAreaId)
        {
            TypeId = typeId;
            NodeId = nodeId;
            BuildableAreaId = buildableAreaId;
        }
    }
}
