/*
 * Base for animation aspects that follow the owner's active gun, its fire phase and visual
 * changes. Once all aspects have started, it hooks the fire-control aspect's phase and gun events
 * and the visual aspect's change event, then pushes an initial snatch type. Each gun or visual
 * change looks up the gun skin for the current clothes and hands its snatch type to OnChangeGun.
 */
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Guns;
using Core.GameLogic.GameObjects;
using Core.PlayerGuns;

namespace Core.GameLogic.Aspects
{
    public abstract class AnimationGunObserverAspect : AnimationAspect
    {
        protected abstract void OnVisualChange();

        protected abstract void OnChangeGun(GunAnimationSnatchType snatchType);

        protected abstract void OnFirePhaseChanged(FirePhase newPhase);

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();

            var fireControl = Owner.GetActiveAspect<IFireControlAspect>();

            if (fireControl != null)
            {
                fireControl.OnFirePhaseChanged += OnFirePhaseChanged;
                fireControl.OnChangeActiveGun += OnFireAspectChangeGun;
            }

            if (VisualAspect != null)
            {
                var visualAspectSubscriber = VisualAspect;
                visualAspectSubscriber.OnChangeVisual += OnVisualChangeInherit;
            }

            // Called with null so subclasses get a snatch type even before any gun change event
            // fires.
            OnFireAspectChangeGun(null);
        }

        public override void Release()
        {
            base.Release();

            var fireControl = Owner.GetActiveAspect<IFireControlAspect>();

            if (fireControl != null)
            {
                fireControl.OnFirePhaseChanged -= OnFirePhaseChanged;
                fireControl.OnChangeActiveGun -= OnFireAspectChangeGun;
            }

            var visualAspectSubscriber = Owner.GetActiveAspect<IVisualAspect>();
            if (visualAspectSubscriber != null)
            {
                visualAspectSubscriber.OnChangeVisual -= OnVisualChangeInherit;
            }
        }

        protected void OnVisualChangeInherit()
        {
            OnVisualChange();

            // reinit snatch type animation anyway
            OnFireAspectChangeGun(null);
        }

        /// <summary>
        /// The gun argument is ignored and the active gun is always read from the fire-control
        /// aspect. Any missing link (fire control, gun, config or skin) yields
        /// GunAnimationSnatchType.NaN.
        /// </summary>
        private void OnFireAspectChangeGun(IGun gun)
        {
            var equip = Owner.GetActiveAspect<IEquipmentAspect>();

            var gunConfig = Owner.GetActiveAspect<IFireControlAspect>()?.ActiveGun?.GunConfig?.GetSkin(equip?.GetClothes());
            OnChangeGun(gunConfig?.SnatchType ?? GunAnimationSnatchType.NaN);
        }
    }
}
