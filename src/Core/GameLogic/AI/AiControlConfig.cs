/*
 * Asset holding an AI's async state configs, its regular states with their transitions, and the
 * interval between transition checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.GameLogic.AI
{
	/// <summary>
	/// Describes an AI control config
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "AiControlConfig", menuName = "Configs/AiConfig/AiControlConfig")]
	public class AiControlConfig : ScriptableObject
	{
		public List<AIAsyncStateConfig> asyncStatesList = new List<AIAsyncStateConfig>();
		[HideInInspector]
        public List<AIControllerStateInfoContainer> aiStatesInfoList = new List<AIControllerStateInfoContainer>();

        public float CurrentStateUpdateTime;
        
        /// <summary>
        /// Compares the config's runtime GetType(), not GetObjectType(), and needs an exact match.
        /// Pass a config type; a subclass does not match.
        /// </summary>
        public bool HasStateWithType(Type stateType)
		{
			foreach (var state in aiStatesInfoList)
			{
				if (state.aiState.GetType() == stateType)
				{
					return true;
				}
			}
			
			return false;
		}
	}

	[Serializable]
	public class AIControllerStateInfoContainer
	{
		public AIStateConfig aiState;
		public bool isInitial;
		public List<AIStateConfig> stateTransitions;

		/// <summary>
		/// Same exact runtime-type comparison as HasStateWithType, applied to this state's
		/// transition configs.
		/// </summary>
		public bool HasStateTransitionWithType(Type transitionType)
		{
			foreach (var transition in stateTransitions)
			{
				if (transition.GetType() == transitionType)
				{
					return true;
				}
			}

			return false;
		}
	}
}
