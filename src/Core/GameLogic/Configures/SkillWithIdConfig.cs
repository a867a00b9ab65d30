/*
 * Wraps any parameter in a one-entry dictionary keyed by the configured SkillId. The parameter is
 * stored as given, null included, with no type check.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Configures;
using System.Collections.Generic;
using UnityEngine;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Configures
{
    public class SkillWithIdConfig : SkillConfig
    {
        [SerializeField] public string SkillId;

        public override Dictionary<string, object> GenerateDictionary(object parameter)
        {
            return new Dictionary<string, object>
            {
                { SkillId, parameter }
            };
        }
    }
}
