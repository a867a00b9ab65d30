/*
 * Abstract Unity asset base whose subclasses report object types and build an IAIAsyncState for a
 * given IGameObject owner.
 */
using Core.GameLogic.AI;
using System;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.AI {
    // use it if you wanna async decisions
    public abstract class AIAsyncStateConfig : ScriptableObject, IConfig<IAIAsyncState, IGameObject>
    {
        public abstract Type GetObjectInterfaceType();
        public abstract Type GetObjectType();
        /// <summary>
        /// Each subclass builds the state bound to the owner passed in.
        /// </summary>
        public abstract IAIAsyncState Create(IGameObject owner);
    }
}
