/*
 * Collision aspect that tracks two sets of objects: Unity GameObjects and game-level IGameObjects.
 * Each set has its own enter and exit callbacks, a count, a Contains check and an enumerable, so
 * callers use the view that matches their type.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public interface ICollisionAspect : IAspect, IReleasable
    {
        Action<GameObject> OnObjectEnter { get; set; }
        Action<GameObject> OnObjectExit { get; set; }

        Action<IGameObject> OnGameObjectEnter { get; set; }
        Action<IGameObject> OnGameObjectExit { get; set; }

        int CountOfObjects { get; }
        int CountOfGameObjects { get; }

        bool Contains(GameObject obj);

        bool Contains(IGameObject obj);

        IEnumerable<GameObject> GetObjectsEnumerable();
        IEnumerable<IGameObject> GetGameObjectsEnumerable();
    }
}
