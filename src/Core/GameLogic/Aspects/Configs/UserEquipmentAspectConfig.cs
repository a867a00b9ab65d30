/*
 * Configures UserEquipmentAspect through EquipmentAspectConfig, adding gun and skill lists and an
 * ultimate skill next to the inherited default gun.
 */
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{

    [CreateAssetMenu(fileName = "UserEquipmentAspect", menuName = "Configs/AspectConfigs/Equipment/UserEquipmentAspect")]
    [System.Serializable]
    public class UserEquipmentAspectConfig : EquipmentAspectConfig<IEquipmentAspect, UserEquipmentAspect>
    {
        /// <summary>
        /// Header groups the lists below under validation and generation in the inspector.
        /// </summary>
        [SerializeField]
        [Header("Validation & Generation Elements")]
        public GunConfig[] AvaileableGunsConfigs;

        [SerializeField]
        public SkillConfig[] AvaileableSkillsConfigs;

        [SerializeField]
        public SkillConfig UltimateSkillConfig;
    }
}
