/*
 * Resist config that can be created as an asset from the resist configs menu. Its Create returns
 * null for every owner, so no IResist is produced.
 */
using Core.GameLogic.Aspects;

using System;

using JetBrains.Annotations;

using UnityEngine;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Configures
{
    [Serializable]
    [SerializeConfigInfo("")]
    [CreateAssetMenu(fileName = "DiminutionResistConfig", menuName = "Configs/ResistConfigs/" + nameof(DiminutionResistConfig))]
    [ItsCreateIGameObject]
    public class DiminutionResistConfig : ResistConfig
    {
        public override IResist Create(IGameObject owner)
        {
            return null;
        }
    }
}
