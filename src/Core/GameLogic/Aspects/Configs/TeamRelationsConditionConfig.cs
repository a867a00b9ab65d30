/*
 * Condition that checks the configured team relation between a caster and a target.
 */
using Core.GameLogic.GameObjects;
using Core.GameLogic.GameModes;
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Конфиг для проверки робитает ли аук между 2-мя командами
    /// </summary>
    [CreateAssetMenu(fileName = "TeamRelationsConditionConfig",
        menuName = "Configs/Condition/TeamRelationsConditionConfig")]
    [SerializeConfigInfo("Проверяет отношения для команд, у заданных обьектов")]
    [Serializable]
    public class TeamRelationsConditionConfig : ConditionConfig
    {
        [SerializeFieldName("Team Relations", "как проверять отношения между командами.")]
        [SerializeField]
        public TeamRelations TeamRelations;
        
        /// <summary>
        /// Targeting short-circuits to true without calling IsValidFor, so it passes every pair,
        /// null objects included. Any other relation defers to IsValidFor.
        /// </summary>
        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            return TeamRelations == TeamRelations.Targeting || TeamRelations.IsValidFor(caster, target);
        }
    }
}
