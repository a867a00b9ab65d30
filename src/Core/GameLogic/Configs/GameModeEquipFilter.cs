/*
 * Flags for which equipment categories a game mode allows: towers, reinforcements, consumables and
 * abilities.
 */
using System;

namespace Core.GameLogic.Configs
{
    [Serializable]
    public struct GameModeEquipFilter
    {
        public bool TowersIsAvailable;
        public bool ReinforcementsIsAvailable;
        public bool ConsumablesIsAvailable;
        public bool AbilitiesIsAvailable;

        /// <summary>
        /// default(GameModeEquipFilter) has all four flags false. Default is the value with all
        /// four enabled, and each get returns a fresh copy.
        /// </summary>
        public static GameModeEquipFilter Default
        {
            get
            {
                return new GameModeEquipFilter
                {
                    TowersIsAvailable = true,
                    ReinforcementsIsAvailable = true,
                    ConsumablesIsAvailable = true,
                    AbilitiesIsAvailable = true
                };
            }
        }
    }
}
