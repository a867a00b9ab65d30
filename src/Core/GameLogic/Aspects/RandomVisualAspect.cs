/*
 * Spawns one visual picked at random from the configured list and lets a caller take that single
 * visual off the aspect.
 */
using Core.GameLogic.Aspects.Configs;
using Core.Visual;
using UnityHelpers.Collections;

namespace Core.GameLogic.Aspects
{
    public class RandomVisualAspect : BaseVisualAspect
    {
        private RandomVisualAspectConfig Config => GetConfig<RandomVisualAspectConfig>();

        public override void StartAspect()
        {
            // The single random pick is wrapped in an array to suit CreateVisualObjects.
            var gameObj = Config.ObjectsForInstantiate.GetRandomElement();
            var gameObjs = new[] { gameObj };
            CreateVisualObjects(gameObjs);
        }

        public override IVisualTransform DetachVisual()
        {
            // A null list, or a count other than one, logs an error and returns null without
            // touching the list.
            if (CreatedObjects == null || CreatedObjects.Count != 1)
            {
                Debug.LogErrorVisuals("DetachVisual Only for one prefab!!!");
                return null;
            }

            // The before-events fire while the visual is still listed, and the after-events fire
            // once the list is cleared. The returned object is no longer tracked here.
            OnBeforeChangeVisual?.Invoke();
            OnBeforeDestroySomeVisual?.Invoke();
            var visual = CreatedObjects[0];
            CreatedObjects.Clear();
            OnChangeVisual?.Invoke();
            OnDestroySomeVisual?.Invoke();
            return visual;
        }
    }
}
