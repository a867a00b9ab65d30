/*
 * Silences a user while active. On start it adds a forced-on BoolModificator to the
 * SilenceModificator of the owner's user UI aspect and refreshes the equip UI. On dispose it
 * removes that same modificator and refreshes again.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public class SilenceAffector : BaseAffector<SilenceAffectorConfig>
    {
        private IGameObject owner;
        /// <summary>
        /// Kept so that dispose can remove the exact instance that start added.
        /// </summary>
        private BoolModificator increaseModificator;

        public SilenceAffector(SilenceAffectorConfig config, IGameObject owner) : base(config)
        {
            this.owner = owner;
        }

        protected override void CustomStart()
        {
            increaseModificator = new BoolModificator(LogicalModificationType.TurnOnForce, true);

            // If the owner has no user object or no active IUserUIAspect, the null-conditional
            // chain makes start, and likewise dispose, do nothing.
            var userUiAspect = owner.GetUserObject()?.GetActiveAspect<IUserUIAspect>();

            userUiAspect?.SilenceModificator?.AddModificator(increaseModificator);
            userUiAspect?.ForceUpdateEquipUi();
        }

        protected override void CustomUpdate()
        {
        }

        protected override void CustomDispose()
        {
            var userUiAspect = owner.GetUserObject()?.GetActiveAspect<IUserUIAspect>();

            userUiAspect?.SilenceModificator?.RemoveModificator(increaseModificator);

            userUiAspect?.ForceUpdateEquipUi();            
        }
    }
}
