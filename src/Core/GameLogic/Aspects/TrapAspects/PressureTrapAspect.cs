using System;
using System.Collections.Generic;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects.TrapAspects
{
    /// <summary>
    /// A trap that is pressed while any game object stands in the owner's collision area;
    /// OnPressed tells each change. It keeps the lists of traps linked to it and of traps it
    /// deactivates, which others fill.
    /// </summary>
    public class PressureTrapAspect : BaseAspect, ITrapAspect
    {
        private ICollisionAspect collisionAspect;
        private bool isPressed;

        public List<PressureTrapAspect> LinkedTraps { get; } = new List<PressureTrapAspect>();
        public List<PressureTrapAspect> DeactivatedTraps { get; } = new List<PressureTrapAspect>();
        public Action<bool> OnPressed { get; set; }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();

            collisionAspect = Owner.GetActiveAspect<ICollisionAspect>();
            if (collisionAspect != null)
            {
                collisionAspect.OnGameObjectEnter += OnGameObjectsChanged;
                collisionAspect.OnGameObjectExit += OnGameObjectsChanged;
            }
        }

        public override void Release()
        {
            if (collisionAspect != null)
            {
                collisionAspect.OnGameObjectEnter -= OnGameObjectsChanged;
                collisionAspect.OnGameObjectExit -= OnGameObjectsChanged;
                collisionAspect = null;
            }

            isPressed = false;
            LinkedTraps.Clear();
            DeactivatedTraps.Clear();
        }

        private void OnGameObjectsChanged(IGameObject gameObject)
        {
            var pressed = collisionAspect.CountOfGameObjects > 0;
            if (pressed == isPressed)
                return;

            isPressed = pressed;
            OnPressed?.Invoke(isPressed);
        }
    }
}
