/*
 * Serializable level data for one upgrade field: a list of level numbers plus lists of float and
 * bool modificators.
 */
using System.Collections.Generic;
using Core.ComplexValue;

namespace Core.GameLogic.Configures.Upgrades
{
    [System.Serializable]
    public class UpgradeLevels
    {
        public List<int> Levels = new List<int>();

        public List<FloatModificator> FloatModificators = new List<FloatModificator>();

        public List<BoolModificator> BoolModificators = new List<BoolModificator>();
    }
}
