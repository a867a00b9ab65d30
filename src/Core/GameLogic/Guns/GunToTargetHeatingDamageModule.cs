/*
 * Damage module whose damage value rises from a minimum toward a maximum while damage is being
 * dealt, and falls back after a delay once dealing stops. Update counts tick down by
 * Time.deltaTime. While dealing, each elapsed tick adds ValuePerHeatingTick, clears the dealing
 * flag and restarts the delay. Otherwise the delay runs out first, and then each elapsed tick
 * subtracts ValuePerTickFreeze.
 */
using UnityEngine;

namespace Core.GameLogic.Guns
{ 
    public class GunToTargetHeatingDamageModule : GunToTargetDamageModule
    {
        private GunToTargetHeatingDamageModuleConfig config;

        private float minDamage;
        private float maxDamage;

        private float currentDamage;
        private float tick;
        private bool isDealDamage;
        private float delayToDecrease;
        private float damageModificatorBot;

        public GunToTargetHeatingDamageModule(GunToTargetHeatingDamageModuleConfig config, IGun gun, GameObjects.IGameObject owner, float damageModificator) : base(config, gun, owner, damageModificator)
        {
            this.config = config;

            tick = config.Tick;

            // Both bounds are scaled by the inherited DamageModificatorValue.CurrentValue. For
            // example, MinDamage 10 and MaxDamage 30 with a current value of 1.5 give 15 and 45.
            minDamage = config.MinDamage * DamageModificatorValue.CurrentValue;
            maxDamage = config.MaxDamage * DamageModificatorValue.CurrentValue;

            currentDamage = minDamage;

            delayToDecrease = config.DelayToDecrease;

            damageModificatorBot = damageModificator;
        }

        public override void Update(bool isFiring)
        {
            if (isDealDamage)
            {
                tick -= Time.deltaTime;

                if (tick <= 0)
                {
                    // The clamp only applies after an overshoot. With current 40, max 45 and a
                    // step of 10, the value reaches 50, and the next heating tick sets it to 45.
                    if (currentDamage < maxDamage)
                    {
                        currentDamage += config.ValuePerHeatingTick;
                    }
                    else
                    {
                        currentDamage = maxDamage;
                    }
                    tick = config.Tick;
                    isDealDamage = false;
                    delayToDecrease = config.DelayToDecrease;
                    return;
                }
            }
            else
            {
                delayToDecrease -= Time.deltaTime;

                if (delayToDecrease <= 0f)
                {
                    tick -= Time.deltaTime;

                    if (tick <= 0)
                    {
                        // Cooling works the same way and can dip below minDamage for one tick
                        // before it is reset to the minimum.
                        if (currentDamage > minDamage)
                        {
                            currentDamage -= config.ValuePerTickFreeze;
                        }
                        else
                        {
                            currentDamage = minDamage;
                        }

                        tick = config.Tick;
                    }
                }
            }
        }
    }
}
