/*
 * Accumulates damage received. Each AddDamage adds its value to TotalDamage and overwrites
 * LastDamageTime, taken from Time.time, and LastDamageContext with the latest hit.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Containers
{
    public class IncomingDamageHistory
    {
        public float TotalDamage { get; private set; }

        public float LastDamageTime { get; private set; }

        public ContextFloatValue LastDamageContext { get; private set; }

        public void AddDamage(ContextFloatValue damage)
        {
            TotalDamage += damage.Value;
            LastDamageTime = Time.time;
            LastDamageContext = damage;
        }
    }
}
