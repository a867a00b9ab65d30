/*
 * Builds the parameter dictionary for buying a tower. The config names three keys, and the values
 * are copied from a BuyableTowersSkillData passed in as object.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Configures;
using System.Collections.Generic;
using UnityEngine;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Configures
{
    public class SkillForBuyingTowersConfig : SkillConfig
    {
        [SerializeField] public string TypeId;
        [SerializeField] public string NodeId;
        [SerializeField] public string BuildableAreaId;

        public override Dictionary<string, object> GenerateDictionary(object towersData)
        {
            var data = towersData as BuyableTowersSkillData;
            // Input of any other type, or null, is logged and produces an empty dictionary rather
            // than null.
            if (data == null)
            {
                Debug.LogError("Transered data are incorrect");
                return new Dictionary<string, object>();
            }
            // Add is called for each entry, so TypeId, NodeId and BuildableAreaId must be non-null
            // and pairwise distinct, or the initializer throws.
            return new Dictionary<string, object>
            {
                { TypeId, data.TypeId },
                { NodeId, data.NodeId },
                { BuildableAreaId, data.BuildableAreaId }
            };
        }
    }
}
