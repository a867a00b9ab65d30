/*
 * Empty ScriptableObject whose CreateAssetMenu attribute lets editor users create assets of this
 * type.
 */
using System;
using Core.GameLogic.Configs;
using UnityEngine;

namespace Core.GameLogic.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "BotsUpgradesConfig", menuName = "Configs/OtherConfigs/BotsUpgradesConfig")]
    public class BotsUpgradesConfig : ScriptableObject
    {

    }
}
