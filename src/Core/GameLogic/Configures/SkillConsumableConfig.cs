/*
 * Asset config for consumable skills. Create pairs this config with the given owner in a new
 * SkillConsumable, whose count of uses then comes from network data.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using System;
using UnityEngine;

namespace Core.GameLogic.Configures
{
    [Serializable]
    [CreateAssetMenu(menuName = "Configs/SkillConfigs/Consumable Skill",
        fileName = "Consumable.skill.asset")]
    [ItsCreateIGameObject]
    [SerializeConfigInfo(Info: "Конфиг для консюмабла.")]
    public class SkillConsumableConfig : SkillConfig
    {
        public override ISkill Create(IGameObject owner)
        {
            return new SkillConsumable(this, owner);
        }
    }
}
