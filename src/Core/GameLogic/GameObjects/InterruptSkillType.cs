/*
 * Sets whether interrupting a skill applies its cooldown, and whether the eldest or the newest
 * life element is picked.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.Configures;
using Core.Visual;
using UnityEngine.Networking;

namespace Core.GameLogic.GameObjects
{
    public enum InterruptSkillType
    {
        InterruptWithCoolDown = 0,
        InterruptWithoutCoolDown = 1
    }
    
    [Serializable]
    public enum LifeElementSelection
    {
        Eldest = 0, Newest = 10
    }
}
