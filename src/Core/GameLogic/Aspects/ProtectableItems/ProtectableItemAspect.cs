/*
 * Plays a configured clip through the commentator when the owner's health drops by more than a
 * configured amount below a recorded level. After all aspects start, it subscribes to the owner's
 * health aspect and records its current health.
 */
using UnityEngine;
using Core.GameLogic.Aspects;
using Core.GameLogic;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects.ProtectableItems
{
    public class ProtectableItemAspect : BaseAspect, IProtectableItem
    {
        private ProtectableItemAspectConfig Config => GetConfig<ProtectableItemAspectConfig>();

        float currentHealth;

        IHealthAspect healthAspect;

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();
            healthAspect = Owner.GetActiveAspect<IHealthAspect>();
            healthAspect.OnHealthChange += OnHealthChange;
            currentHealth = healthAspect.CurrentHealth;
        }

        /// <summary>
        /// The passed value is ignored and the health aspect is read directly, so the record rises
        /// only on healing.
        /// </summary>
        void OnHealthChange(float value)
        {
            // With DamageValue 200 and a record of 1000, health 850 changes nothing and smaller
            // drops keep accumulating. Health 799 plays the clip, while exactly 800 does not.
            if(currentHealth < healthAspect.CurrentHealth)
            {
                currentHealth = healthAspect.CurrentHealth;
            } else if(currentHealth > healthAspect.CurrentHealth + Config.DamageValue)
            {
                SharedSingletons.Game.Factories.SoundFactory.CommentatorController.ForcePlayAudioFile(Config.Clip, 1f);
                currentHealth = healthAspect.CurrentHealth;
            }
        }

        public override void Release()
        {            
        }
    }
}
