/*
 * Serializable class with no members, so it carries no serialized data.
 */
using Core.GameLogic.Configs;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs.AIConfigs
{
    [System.Serializable]
    public class AiUserMatchTypeContainer
    {

    }
}
