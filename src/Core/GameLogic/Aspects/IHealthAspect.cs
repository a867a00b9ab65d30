using System;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Networked health; OnHealthChange gets the new value.
    /// </summary>
    public interface IHealthAspect : INetworkAspect, IReleasable
    {
        Action<float> OnHealthChange { get; set; }
        float CurrentHealth { get; }
        /// <summary>
        /// Current health as a share of the max health.
        /// </summary>
        float HealthPercent { get; }

        void DealDamage(float value);
    }
}
