/*
 * Fire-range visual aspect config holding only the prefab that shows the range; the lower-case
 * field name is also its serialized key.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "FireRangeVisualAspect",
        menuName = "Configs/AspectConfigs/VisualAspectConfigs/FireRangeVisualAspect", order = 1)]
    public class FireRangeVisualAspectConfig : AspectConfigBase<IFireRangeVisualAspect, FireRangeVisualAspect>
    {
        [SerializeField] public GameObject fireRangePrefab;
    }
}
