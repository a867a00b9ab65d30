using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.GameModes
{
    /// <summary>
    /// Every game object of the running match, in the order they appeared. Objects add and remove
    /// themselves as they are created and destroyed; listeners hear of both.
    /// </summary>
    public class InGameObjectsContainer
    {
        private readonly List<INetworkGameObject> gameObjects = new List<INetworkGameObject>();

        public event Action<IGameObject> OnGameObjectAdded;
        public event Action<IGameObject> OnGameObjectRemoved;

        /// <summary>
        /// An object already held is not added twice.
        /// </summary>
        public void AddGameObject(INetworkGameObject gameObject)
        {
            if (gameObject == null || gameObjects.Contains(gameObject))
            {
                return;
            }

            gameObjects.Add(gameObject);
            OnGameObjectAdded?.Invoke(gameObject);
        }

        public void RemoveGameObject(INetworkGameObject gameObject)
        {
            if (gameObjects.Remove(gameObject))
            {
                OnGameObjectRemoved?.Invoke(gameObject);
            }
        }

        /// <summary>
        /// The object with the given network id, or null.
        /// </summary>
        public INetworkGameObject GetObject(uint netId)
        {
            for (var i = 0; i < gameObjects.Count; i++)
            {
                if (gameObjects[i].NetId == netId)
                {
                    return gameObjects[i];
                }
            }

            return null;
        }

        /// <summary>
        /// The first object made from the given config, or null.
        /// </summary>
        public IGameObject GetFirstObjectByConfig(GameObjectConfig config)
        {
            for (var i = 0; i < gameObjects.Count; i++)
            {
                if (gameObjects[i].GameObjectConfig == config)
                {
                    return gameObjects[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Objects added by the action are visited too; one removed by it shifts the rest.
        /// </summary>
        public void ForEach(Action<IGameObject> action)
        {
            for (var i = 0; i < gameObjects.Count; i++)
            {
                action(gameObjects[i]);
            }
        }

        /// <summary>
        /// Visits the active aspect of that type of every object that has one.
        /// </summary>
        public void ForEach<TAspect>(Action<TAspect> action) where TAspect : IAspect
        {
            for (var i = 0; i < gameObjects.Count; i++)
            {
                var aspect = gameObjects[i].GetActiveAspect<TAspect>();
                if (aspect != null)
                {
                    action(aspect);
                }
            }
        }

        /// <summary>
        /// The active aspects of that type, read as the sequence is walked.
        /// </summary>
        public IEnumerable<TAspect> ListOf<TAspect>() where TAspect : IAspect
        {
            for (var i = 0; i < gameObjects.Count; i++)
            {
                var aspect = gameObjects[i].GetActiveAspect<TAspect>();
                if (aspect != null)
                {
                    yield return aspect;
                }
            }
        }
    }
}
