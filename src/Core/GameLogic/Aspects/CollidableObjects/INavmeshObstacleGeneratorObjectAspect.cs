/*
 * Declares an aspect that owns a settable Unity NavMeshObstacle, plus an on/off state and its
 * change callback.
 */
using System;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.AI;

namespace Core.GameLogic.Aspects.CollidableObjects
{
    public interface INavmeshObstacleGeneratorObjectAspect : IAspect, IReleasable
    {
        bool State { get; }
        Action<bool> OnStateChanged { get; set; }

        NavMeshObstacle NavMeshObstacle { get; set; }
    }
}
