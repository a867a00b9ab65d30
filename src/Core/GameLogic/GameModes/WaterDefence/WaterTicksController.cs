using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Core.GameLogic.GameModes.WaterDefence
{
    /// <summary>
    /// The water-defence mode's water: each team starts with BaseWaterCount and the server takes
    /// water away every WaterTickTime seconds. The client learns the state through the object's
    /// serialization and tells listeners.
    /// </summary>
    public class WaterTicksController : NetworkBehaviour
    {
        /// <summary>
        /// Bits of the delta mask: the water counts, and the loss modifiers.
        /// </summary>
        private const byte WaterCountBit = 1;
        private const byte ModificatorsBit = 2;

        public Dictionary<Team, TeamWaterElement> TeamWaters { get; } = new Dictionary<Team, TeamWaterElement>
        {
            { Team.Team0, new TeamWaterElement() },
            { Team.Team1, new TeamWaterElement() }
        };

        public int BaseWaterCount { get; private set; }
        public int WaterTickTime { get; private set; }
        public int BaseWaterLossPerTick { get; private set; }

        /// <summary>
        /// The water counts changed; the flag is true for a tick's loss (the UI animates it) and
        /// false for the first state.
        /// </summary>
        public event Action<WaterTicksController, bool> OnWaterCountChanged;
        public event Action<WaterTicksController> OnModificatorsCountChanged;
        public event Action OnBaseInfoDeserialized;

        /// <summary>
        /// The first state carries the base values, then every team's water and modifiers (in
        /// TeamWaters' order); later updates carry a mask and then what it marks.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (initialState)
            {
                BaseWaterCount = reader.ReadInt32();
                WaterTickTime = reader.ReadInt32();
                BaseWaterLossPerTick = reader.ReadInt32();
                ReadWaterCounts(reader);
                ReadModificators(reader);

                OnBaseInfoDeserialized?.Invoke();
                OnModificatorsCountChanged?.Invoke(this);
                OnWaterCountChanged?.Invoke(this, false);
                return;
            }

            var mask = reader.ReadByte();
            if ((mask & WaterCountBit) != 0)
            {
                ReadWaterCounts(reader);
                OnWaterCountChanged?.Invoke(this, true);
            }

            if ((mask & ModificatorsBit) != 0)
            {
                ReadModificators(reader);
                OnModificatorsCountChanged?.Invoke(this);
            }
        }

        private void ReadWaterCounts(NetworkReader reader)
        {
            foreach (var teamWater in TeamWaters.Values)
            {
                teamWater.WaterCount = reader.ReadInt32();
            }
        }

        private void ReadModificators(NetworkReader reader)
        {
            foreach (var teamWater in TeamWaters.Values)
            {
                teamWater.LossModificators.Clear();
                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    var deactivateTime = reader.ReadSingle();
                    var value = reader.ReadInt32();
                    teamWater.LossModificators.Add(new WaterLossModificator(deactivateTime, value));
                }
            }
        }
    }
}
