/*
 * Int-to-int count map, created empty so callers can add without a null check.
 */
using System.Collections.Generic;

namespace Core.GameLogic.GameModes.UsersData
{
    public class TowerChangedElement
    {
        public Dictionary<int, int> TowersCounts = new Dictionary<int, int>();
    }
}
