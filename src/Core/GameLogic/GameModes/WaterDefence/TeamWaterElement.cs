using System.Collections.Generic;

namespace Core.GameLogic.GameModes.WaterDefence
{
    /// <summary>
    /// One team's water in the water-defence mode: what is left, and the modifiers that make it
    /// lose more each tick.
    /// </summary>
    public class TeamWaterElement
    {
        public int WaterCount;

        public readonly List<WaterLossModificator> LossModificators = new List<WaterLossModificator>();

        /// <summary>
        /// The water the team loses on a tick: the base loss plus every modifier's value. For
        /// example base 2 with modifiers 4 and 1 gives 7.
        /// </summary>
        public int CalculateSubstractValue(int baseWaterLossPerTick)
        {
            var value = baseWaterLossPerTick;
            foreach (var modificator in LossModificators)
            {
                value += modificator.Value;
            }

            return value;
        }
    }
}
