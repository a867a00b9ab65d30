using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.ControlAspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.AI
{
    /// <summary>
    /// Main data container for specific AI state types
    /// </summary>
    public abstract class AIStateConfig : ScriptableObject, IConfig<IAIState, IGameObject>
    {
        [SerializeField] 
        public string StateName;
        
        [SerializeField] 
        public StateLogic StateLogic;
        
        /// <summary>
        /// Defaults to natural transitions only, so forced entry skips this state unless it is
        /// changed.
        /// </summary>
        [SerializeField] 
        public StateType TransitionStateType = StateType.OnlyTransitionsFromStates;

        [SerializeField]
        public bool ResetMachineOnChangingUnit = true;
        
        /// <summary>
        /// Retrieves the type of the state created by this <see cref="AIStateConfig"/>
        /// </summary>
        /// <returns>Type of the created state</returns>
        public abstract Type GetObjectType();

        /// <summary>
        /// Create method for AIState. Should be overriden for specific Config and AIState types
        /// </summary>
        /// <returns>Created <see cref="IAIState"/>, nullable</returns>
        public abstract IAIState Create(IGameObject owner);
    }
}
