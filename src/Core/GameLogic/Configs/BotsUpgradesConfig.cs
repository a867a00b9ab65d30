using System;
using Core.GameLogic.ArmoryDataProvider;
using Core.GameLogic.Configs;
using UnityEngine;
using Core.GameLogic.Characters;

namespace Core.GameLogic.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "BotsUpgradesConfig", menuName = "Configs/OtherConfigs/BotsUpgradesConfig")]
    public class BotsUpgradesConfig : ScriptableObject
    {

    }
}
