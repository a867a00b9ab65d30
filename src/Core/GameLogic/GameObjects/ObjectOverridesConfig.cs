/*
 * Asset holding a serialized array of ObjectOverridePair entries and returning that array as its
 * pairs. It has the same shape as ClientObjectOverridesConfig but is created from its own menu
 * entry.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(menuName = "Configs/ObjectOverrides/" + nameof(ObjectOverridesConfig), fileName = "ObjectOverrides")]
    public class ObjectOverridesConfig : BaseObjectOverridesConfig
    {
        [SerializeField, UsedImplicitly] private ObjectOverridePair[] objectOverriders;

        public override IEnumerable<IObjectOverridePair> GetPairsEnumerable()
        {
            return objectOverriders;
        }
    }
}
