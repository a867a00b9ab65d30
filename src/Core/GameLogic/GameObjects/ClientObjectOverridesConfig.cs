/*
 * Asset holding a serialized array of ObjectOverridePair entries. GetPairsEnumerable returns that
 * array itself, so AddOverides reads the pairs in Inspector order and the first pair for a given
 * source wins.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(menuName = "Configs/ObjectOverrides/" + nameof(ClientObjectOverridesConfig), fileName = "ClientObjectOverrides")]
    public class ClientObjectOverridesConfig : BaseObjectOverridesConfig
    {
        [SerializeField, UsedImplicitly] private ObjectOverridePair[] objectOverriders;

        public override IEnumerable<IObjectOverridePair> GetPairsEnumerable()
        {
            return objectOverriders;
        }
    }
}
