/*
 * Editor-created config for BuildableTowersAreaVisualAspect that supplies only the mesh and
 * material used to draw the area.
 */
using Core.Configs;
using Core.GameLogic.GameObjects;
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "BuildableTowersAreaVisual",
        menuName = "Configs/AspectConfigs/VisualAspectConfigs/BuildableTowersAreaVisual", order = 4)]
    public class BuildableTowersAreaVisualConfig : BaseVisualAspectConfig<IVisualAspect, BuildableTowersAreaVisualAspect>
    {
        public Mesh AreaMesh;
        public Material AreaMaterial;
    }
}
