/*
 * Visual aspect config asset that pairs IVisualAspect with ActivatedVisualAspect and adds an array
 * of GameObjects, shown in the inspector under a Custom Options header.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.TrapAspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [CreateAssetMenu(fileName = "ActivatedVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/ActivatedAspect")]
    [System.Serializable]
    public class ActivatedVisualAspectConfig : BaseVisualAspectConfig<IVisualAspect, ActivatedVisualAspect>
    {
        [Header("Custom Options")]
        [Space]
        public GameObject[] ObjectsWhenActivated;
    }
}
