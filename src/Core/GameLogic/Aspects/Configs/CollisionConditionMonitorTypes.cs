/*
 * Declares two serializable enums for collision condition monitors. One sets when a collision
 * counts: enter, exit, or both. The other sets which collisions count: any, or game objects.
 */
using System;
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    public enum CollisionConditionMonitorDetectionType
    {
        OnEnter = 0,
        OnExit = 10,
        OnEnterAndExit = 20
    }
    
    [Serializable]
    public enum CollisionConditionMonitorObjectsType
    {
        AnyCollision = 0,
        GameObjects = 10
    }
}
