/*
 * Defines an editor-creatable config asset that lists, as serialized references, the guns, towers,
 * reinforcements, skills, consumables and clothes for a custom equipment aspect.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "CustomEquipmentAspect", menuName = "Configs/AspectConfigs/Equipment/CustomEquipmentAspect")]
    public class CustomEquipmentAspectConfig : EquipmentAspectConfig<IEquipmentAspect, CustomEquipmentAspect>
    {
        [SerializeField]
        public GunConfig[] GunsConfigs;

        [SerializeField]
        public GameObjectConfig[] Towers;

        [SerializeField]
        public GameObjectConfig[] Reinforcements;

        /// <summary>
        /// A single skill slot, unlike the Skills and Consumables arrays below, which use the same
        /// SkillConfig type.
        /// </summary>
        [SerializeField]
        public SkillConfig Ultimate;

        [SerializeField]
        public SkillConfig[] Skills;

        [SerializeField]
        public SkillConfig[] Consumables;

        [SerializeField]
        public ClothesConfig[] Clothes;
    }
}
