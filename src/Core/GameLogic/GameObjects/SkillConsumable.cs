/*
 * Consumable skill whose remaining count of uses is known only from network data. After the base
 * skill fields, each deserialization reads one Int32 into CountOfUses.
 */
using UnityEngine;

using Core.ComplexValue;
using Core.GameLogic.Configures;
using Core.Configs;
using Core.Visual.Particles;
using UnityEngine.Networking;

namespace Core.GameLogic.GameObjects
{
    public class SkillConsumable : Skill<SkillConsumableConfig>
    {
        private int countOfUses;
        public int CountOfUses
        {
            get => countOfUses;
            private set
            {
                countOfUses = value;
            }
        }

        public SkillConsumable(SkillConsumableConfig skillConfig, IGameObject owner) : base(skillConfig, owner)
        {
        }

        public override void OnCustomDeserialize(NetworkReader networkReader, bool isInitialState)
        {
            base.OnCustomDeserialize(networkReader, isInitialState);
            // Must follow the base call, since this integer comes after the base skill fields in
            // the stream.
            CountOfUses = networkReader.ReadInt32();
        }
    }
}
