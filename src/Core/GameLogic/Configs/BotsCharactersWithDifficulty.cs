/*
 * Serializable record pairing a name and a CharactersCountCount value with a BotsUpgradesConfig
 * asset.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.Configs
{
    [Serializable]
    public class BotsCharactersWithDifficulty
    {
        public string Name;
        public int CharactersCountCount;
        public BotsUpgradesConfig UpgradesConfig;        
    }
}
