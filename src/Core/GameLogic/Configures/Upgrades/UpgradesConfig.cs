/*
 * Config identified by a PlayFab id that stores the list of UpgradeElements. Create only logs a
 * message and returns null, so no IUpgrade is built from this config.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Configures.Upgrades
{
    [Serializable]
    public class UpgradesConfig : Config<IUpgrade,IGameObject>, IPlayfabIdConfig
    {
        [SerializeField]
        public string playFabId;

        public string PlayFabId
        {
            get => playFabId;
            set => playFabId = value;
        }
        
        public override IUpgrade Create(IGameObject owner)
        {
            Debug.Log("Возможно пригодится при создании прокачиваемых сущностей.");
            return null;
        }
        
        public List<UpgradeElement> Upgrades = new List<UpgradeElement>();
    }
}
