/*
 * Pairs a buildable tower area aspect with a list of integer indexes; the constructor keeps the
 * same list reference it is given and does not copy it.
 */
using System.Collections.Generic;
using Core.GameLogic.Aspects.BuildableObjects.Towers;
namespace Core.GameLogic.AI
{
    public class BuildableAreaWithIndexes
    {
        public BuildableTowersAreaAspect Area;
        public List<int> Indexes;

        public BuildableAreaWithIndexes(BuildableTowersAreaAspect area, List<int> indexes)
        {
            Area = area;
            Indexes = indexes;
        }
    }
}
