/*
 * Editor-creatable config asset holding tutorial movement settings, tied to IMovableAspect and
 * TutorialMovableAspect through AspectConfigBase.
 */
using UnityEngine;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;

namespace ClientSideTutorials.Aspects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "TutorialMovableAspectConfig", menuName = "Configs/AspectConfigs/MovableAspectConfigs/TutorialMovableAspectConfig")]
    public class TutorialMovableAspectConfig : AspectConfigBase<IMovableAspect, TutorialMovableAspect>
    {
        [SerializeField] public bool IsBelongsToUser;
        [SerializeField] public bool InitializeNavmeshHelper;
        /// <summary>
        /// These defaults of 60 only seed newly created assets; existing assets keep their
        /// serialized values.
        /// </summary>
        [SerializeField] public float MaxSpeed = 60;
        [SerializeField] public float IncreaseSpeedCoefficient = 60;
        [SerializeField] public float DeacreaseSpeedCoefficient = 60;
    }
}
