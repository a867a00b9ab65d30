/*
 * Shows configured visual objects for a pressure trap and hides them while the trap is pressed. On
 * start it instantiates them from config. After all aspects start, it finds the owner's trap
 * aspect and subscribes to its pressed event.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.TrapAspects
{
    public class PressureTrapVisualAspect : BaseVisualAspect 
    {
        private PressureTrapAspect pressureTrapAspect;
        private PressureTrapVisualAspectConfig Config => GetConfig<PressureTrapVisualAspectConfig>();

        public override void StartAspect()
        {
            base.StartAspect();

            CreateVisualObjects(Config.ObjectsForInstantiate);
        }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();

            // A reference that is already set is kept, and only a missing one is looked up.
            if(pressureTrapAspect == null)
            {
                pressureTrapAspect = Owner.GetActiveAspect<ITrapAspect>() as PressureTrapAspect;
            }

            // A trap aspect that is absent or not a PressureTrapAspect gives null from the cast,
            // so an error is logged and nothing subscribes.
            if(pressureTrapAspect == null)
            {
                Debug.LogErrorVisuals("Pressure trap aspect are null!");
                return;
            }

            pressureTrapAspect.OnPressed += OnPresureTrapPressed;
        }

        void OnPresureTrapPressed(bool isPressed)
        {
            // Each created object must be a MonoBehaviour for the cast; objects are inactive while
            // pressed and active when released.
            foreach(var visualObject in CreatedObjects)
                (visualObject as MonoBehaviour).gameObject.SetActive(!isPressed);
        }
    }
}
