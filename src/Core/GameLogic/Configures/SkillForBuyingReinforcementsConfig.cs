/*
 * Builds the parameter dictionary for buying a reinforcement. The config names the two keys, and
 * the values are copied from a BuyableReinforcementSkillData.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Configures;
using System.Collections.Generic;
using UnityEngine;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Configures
{
    public class SkillForBuyingReinforcementsConfig : SkillConfig
    {
        [SerializeField] public string SkillId;
        [SerializeField] public string WayId;

        public override Dictionary<string, object> GenerateDictionary(object reinforcementData)
        {
            var skillData = reinforcementData as BuyableReinforcementSkillData;
            // Any other type, or null, is logged and yields an empty dictionary rather than null.
            if (skillData == null)
            {
                Debug.LogError("Transered data are incorrect");
                return new Dictionary<string, object>();
            }
            // The collection initializer calls Add, so SkillId and WayId must be non-null and
            // distinct, or it throws.
            return new Dictionary<string, object>
            {
                { SkillId, skillData.SkillId },
                { WayId, skillData.WayId }
            };
        }
    }
}
