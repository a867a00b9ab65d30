using Core.ComplexValue;
using Core.GameLogic.Aspects;
using UnityEngine.Networking;

namespace ClientSideTutorials.Aspects
{
    /// <summary>
    /// Health taken from config. StartAspect sets both maximum and current health to the config's
    /// MaxHealth. DealDamage subtracts the value and raises OnHealthChange, which
    /// TutorialDeathAspect watches.
    /// </summary>
    public class TutorialHealthAspect : HealthAspect
    {
        private TutorialHealthAspectConfig Config => GetConfig<TutorialHealthAspectConfig>();

        public override void Release()
        {

        }

        public override void DealDamage(float value)
        {
            // Nothing is clamped: health can go below zero, and a negative value heals past the
            // maximum.
            CurrentHealth -= value;
            OnHealthChange?.Invoke(CurrentHealth);

            // The hit effect shows only for positive damage.
            if (value > 0f)
            {
                Owner.GetActiveAspect<IColorizeAspect>()?.ShowHitEffect();
            }
        }

        public override void StartAspect()
        {
            MaxHealth = new ComplexFloatValue(Config.MaxHealth);
            CurrentHealth = Config.MaxHealth;
        }

        public override void AllAspectsStarted()
        {

        }

        public override ComplexFloatValue MaxHealth { get; protected set; }
    }
}
