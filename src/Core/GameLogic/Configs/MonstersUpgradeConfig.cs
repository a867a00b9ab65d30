/*
 * Empty ScriptableObject that only registers an editor menu entry for creating
 * MonstersUpgradeConfig assets.
 */
using System;
using Core.GameLogic.Configs;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "MonstersUpgradeConfig", menuName = "Configs/OtherConfigs/MonstersUpgradeConfig")]
    public class MonstersUpgradeConfig : ScriptableObject
    {

    }
}
