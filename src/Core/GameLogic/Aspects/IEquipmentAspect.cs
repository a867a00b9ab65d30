/*
 * Equipment aspect listing the owner's loadout: guns as InGameGunModel, towers and reinforcements
 * as GameObjectConfig, and the ultimate, current skills and consumables as SkillConfig. It also
 * lists clothes, raises a skill-change callback and looks up skills by playFabSkillId.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Models;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public interface IEquipmentAspect : IAspect, IReleasable
    {
        Action<SkillConfig> OnSkillChange { get; set; }

        InGameGunModel[] GetGuns();
        GameObjectConfig[] GetTowers();
        GameObjectConfig[] GetReinforcements();
        SkillConfig GetUltimate();
        SkillConfig[] GetCurrentSkill();
        SkillConfig[] GetConsumables();

        ClothesConfig[] GetClothes();

        bool ContainsSkill(string playFabSkillId);
    }
}
