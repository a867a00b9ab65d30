/*
 * Creates a tower's visuals once on start from the config's single object list, without calling
 * the base StartAspect.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using Core.Visual;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Core.GameLogic.Aspects
{
    public class TowerVisualAspect : BaseVisualAspect
    {
        private TowerVisualAspectConfig Config => GetConfig<TowerVisualAspectConfig>();

        public override void StartAspect()
        {
            CreateVisualObjects(Config.ObjectsForInstantiate);
        }
    }
}
