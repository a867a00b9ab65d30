/*
 * Shows a set of visual objects only while the owner is activated. StartAspect creates the
 * configured objects, and AllAspectsStarted looks up the owner's activated aspect once every
 * aspect has started, subscribes to its changes and applies the current state at once. Release
 * unsubscribes before the base release.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.TrapAspects
{
    /// <summary>
    /// Visual of an object with an on/off state (IActivatedAspect): the configured objects are
    /// created at start and shown only while the object is activated.
    /// </summary>
    public class ActivatedVisualAspect : BaseVisualAspect
    {
        private IActivatedAspect activatedAspect;
        private ActivatedVisualAspectConfig Config => GetConfig<ActivatedVisualAspectConfig>();

        public override void StartAspect()
        {
            base.StartAspect();

            CreateVisualObjects(Config.ObjectsWhenActivated);
        }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();

            activatedAspect = Owner.GetActiveAspect<IActivatedAspect>();
            if (activatedAspect == null)
            {
                Debug.LogErrorVisuals("Activated aspect are null!");
                return;
            }

            activatedAspect.OnChangeActivate += OnChangeActivate;
            // Applied once here so the objects match the current state without waiting for a
            // change.
            OnChangeActivate(activatedAspect.IsActivated);
        }

        public override void Release()
        {
            if (activatedAspect != null)
            {
                activatedAspect.OnChangeActivate -= OnChangeActivate;
                activatedAspect = null;
            }

            base.Release();
        }

        private void OnChangeActivate(bool isActivated)
        {
            // Toggles the whole game object of each created visual, not just its component.
            foreach (var visualObject in CreatedObjects)
                (visualObject as MonoBehaviour).gameObject.SetActive(isActivated);
        }
    }
}
