/*
 * Tower visual aspect config holding only the prefabs to instantiate, a subset of
 * BuildableObjectVisualAspectConfig's fields.
 */
using System;
using Core.Configs;
using Core.GameLogic.GameObjects;
using Core.Visual.Particles;
using UnityEngine;
using Scripts.Core.GameLogic.Aspects;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "TowerVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/TowerVisualAspect", order = 5)]
    public class TowerVisualAspectConfig : BaseVisualAspectConfig<IVisualAspect, TowerVisualAspect>
    {
        public GameObject[] ObjectsForInstantiate;
    }
}
