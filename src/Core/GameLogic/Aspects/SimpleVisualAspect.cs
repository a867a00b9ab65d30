/*
 * Spawns the configured visuals, either all of them or one random pick per instance. It then
 * decides whether fading follows the base fog-of-war logic or only the owner's ally status.
 */
using Core.FogOfWar;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using Core.Visual;
using UnityHelpers.Collections;

namespace Core.GameLogic.Aspects
{
    public class SimpleVisualAspect : BaseVisualAspect
    {
        private SimpleVisualAspectConfig Config => GetConfig<SimpleVisualAspectConfig>();

        public override void StartAspect()
        {
            // With the random flag set, one element is chosen for this instance. Otherwise every
            // configured object is created.
            if (Config.SpawnOneRandomObjectForInstance)
            {
                var obj = new[] { Config.ObjectsForInstantiate.GetRandomElement() };
                CreateVisualObjects(obj);
            }
            else
            {
                CreateVisualObjects(Config.ObjectsForInstantiate);
            }
        }

        protected override void UpdateVisibility()
        {
            if (Config.IsFogOfWarActive)
            {
                base.UpdateVisibility();
            }
            else
            {
                // With fog disabled, the fader gets only whether the owner is an ally of the local
                // user, plus false for the second argument, instead of the base update.
                Owner.VisualRootTransform.Fader.UpdateFadeState(Owner.IsAllyForLocalUser(), false);
            }
        }
    }
}
