/*
 * Client-side energy skill. OnCustomDeserialize receives the current energy and its rate of
 * change. UpdateClient then advances the energy at that rate each frame until the next state
 * arrives. Every write goes through the Energy setter, which keeps the value between 0 and
 * MAX_ENERGY_VALUE.
 */
using UnityEngine;
using Core.GameLogic.Aspects;
using Core.GameLogic.Configures;
using UnityEngine.Networking;

namespace Core.GameLogic.GameObjects
{
    public class SkillEnergy : Skill<SkillEnergyConfig>
    {
        public const float MAX_ENERGY_VALUE = 100;

        private float energy;
        private float energySpeed;
        private float lastSynhValue;

        public float Energy
        {
            get { return energy; }
            private set
            {
                // Clamping catches overshoot from extrapolation: energy 95 with speed 10 over a 1
                // second frame gives 105, which is stored as 100.
                value = Mathf.Clamp(value, 0, MAX_ENERGY_VALUE);
                energy = value;
            }
        }

        public float EnergySpeed
        {
            get { return energySpeed; }
            private set { energySpeed = value; }
        }

        public float EnergyPercent => Energy / MAX_ENERGY_VALUE;

        private IGameObject subscribedObject;

        public SkillEnergy(SkillEnergyConfig skillConfig, IGameObject owner) : base(skillConfig, owner)
        {
        }

        public override void Release()
        {
            base.Release();
        }

        /// <summary>
        /// Returns true when the config allows accumulation during morphing, when the owner has no
        /// user-controlled unit, or when that unit's morphing stack is empty.
        /// </summary>
        private bool IsCumulatedAvailable()
        {
            if (config.CumulateInMorphing)
                return true;
            else
                return !(Owner.GetUserControlledUnit()?.IsMorphingStackNotEmpty() ?? false);
        }

        public override void OnCustomDeserialize(NetworkReader networkReader, bool isInitialState)
        {
            // Base fields are read first, then energy, then speed, so the order has to match the
            // order in which the stream was written.
            base.OnCustomDeserialize(networkReader, isInitialState);
            Energy = networkReader.ReadSingle();
            EnergySpeed = networkReader.ReadSingle();
        }

        public override void UpdateClient()
        {
            Energy += EnergySpeed * Time.deltaTime;
        }
    }
}
