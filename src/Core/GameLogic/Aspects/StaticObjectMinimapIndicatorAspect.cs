/*
 * Turns on a pre-placed minimap element for this object by id through the static-items handler,
 * instead of using a movable indicator. If the handler singleton does not exist yet when all
 * aspects start, a named coroutine polls for it and activates the element once it appears. Release
 * stops that coroutine and deactivates the element.
 */
using System.Collections;
using Assets.Scripts.GameLogic.Aspects.Configs;
using Assets.Scripts.UI.MiniMap.Indicators;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class StaticObjectMinimapIndicatorAspect : BaseAspect, IMinimapIndicatorAspect
    {
        private const string ActivateElementCoroutineName = "ActivateElementCoroutine";
        private const float WaitInstantiateElementsOffset = 0.5f;

        /// <summary>
        /// Appending the element id gives waits for different ids separate coroutine names.
        /// </summary>
        private string UniqueActivateElementCoroutineName => ActivateElementCoroutineName + Config.ElementId;
        private StaticObjectMinimapIndicatorAspectConfig Config => GetConfig<StaticObjectMinimapIndicatorAspectConfig>();

        /// <summary>
        /// Any indicator passed in is ignored, because this element is driven only by its id.
        /// </summary>
        public void SetIndicator<T>(UIMiniMapMovableIndicator<T> indicator) where T : UIMiniMapIndicator
        {
        }

        public override void Release()
        {
            SharedSingletons.CoroutinesController.StopSingletonCoroutine(UniqueActivateElementCoroutineName);

            MinimapStaticItemsHandler.Instance?.Deactivate(Config.ElementId);
        }

        public override void AllAspectsStarted()
        {
            if (MinimapStaticItemsHandler.Instance == null)
            {
                SharedSingletons.CoroutinesController.StartSingletonCoroutine(UniqueActivateElementCoroutineName, WaitAndInstantiateElement());
                return;
            }

            MinimapStaticItemsHandler.Instance.ActivateElement(Config.ElementId);
        }

        private IEnumerator WaitAndInstantiateElement()
        {
            while (true)
            {
                // Checks every half second of real time, so the wait keeps going even while the
                // time scale is zero. It loops until the handler exists.
                yield return new WaitForSecondsRealtime(WaitInstantiateElementsOffset);
                if (MinimapStaticItemsHandler.Instance != null)
                {
                    break;
                }
            }

            MinimapStaticItemsHandler.Instance.ActivateElement(Config.ElementId);
        }
    }
}
