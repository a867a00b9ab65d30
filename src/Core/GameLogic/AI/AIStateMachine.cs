/*
 * Runs one AI through states keyed by their config's object type. Initialize builds the async
 * states and regular states, resolves transitions and picks the start state, and StartProcessingAI
 * must then be called to enter it. Each ProcessStates call runs every async state and the current
 * state, then counts down to the next transition check. Entering a transition pushes the previous
 * state on a stack so ExitCurrentState can return to it. ResetStateMachine releases the stack and
 * reselects the start state without entering it.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects.ControlAspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.AI
{
	/// <summary>
	/// Describes an AI State machine with capability to manage views of Control <see cref="IGameObject"/>
	/// </summary>
	public class AIStateMachine
	{
		public const string ControlledUnitKey = "ControlledUnit";
		public const string TargetUnitKey = "TargetUnit";
		
		private readonly Dictionary<Type, IAIState> aiStates = new Dictionary<Type, IAIState>();
		private readonly List<IAIAsyncState> extraAsyncStates = new List<IAIAsyncState>();
		private IAIState initialState;

		private float checkNewStateInterval;
		private Stack<IAIState> statesHierarchy;
		
		private IAIState currentState;
		private float currentStateUpdateTime;

		private AIControlAspect aiControlAspect;
		private IGameObject controlledUnit;

		public float CheckNewStateInterval => checkNewStateInterval;
		public IAIState CurrentState => currentState;
		public StateLogic StateLogic => currentState.StateLogic;

		public List<IAIAsyncState> GetAsyncStates => extraAsyncStates;

		public IGameObject ControlledUnit
		{
			get { return controlledUnit; }
			// Assigning the same unit does nothing. The machine resets when the current state asks
			// for it, or when the unit changes to or from null. This reads currentState, so it
			// needs a start state to exist.
			set
			{
				if (controlledUnit == value)
					return;
				var oldUnit = controlledUnit;
				controlledUnit = value;
				if (currentState.ResetMachineOnChangingUnit || controlledUnit == null || oldUnit == null)
				{
					ResetStateMachine();
				}
			}
		}
		
		public IGameObject Owner { get { return aiControlAspect.Owner; } }

		public void Initialize(AIDifficulty aiDifficulty, AIControlAspect aiAspect, float stateUpdateTime, List<AIControllerStateInfoContainer> statesInfo, 
			List<AIAsyncStateConfig> asyncStateConfigs)
		{
			statesHierarchy = new Stack<IAIState>();

			checkNewStateInterval = stateUpdateTime;
			currentStateUpdateTime = stateUpdateTime;

			aiControlAspect = aiAspect;
			
			InitializeAIAsyncStates(aiDifficulty, asyncStateConfigs);
			InitializeAIStates(statesInfo);
		}

		public void Release()
		{
			// Each async state is released in turn. An exception stops the loop and is logged, and
			// the list is still cleared. The flag is reset so InitializeAIAsyncStates can build
			// the async states again.
			ResetStateMachine();
			try
			{
				foreach (var asyncState in extraAsyncStates)
				{
					asyncState.Release();
				}
			}
			catch (Exception e)
			{
				Debug.LogError($"ResetStateMachine: {e}");
			}

			extraAsyncStates.Clear();
			isAsyncStatesInitalized = false;
		}
		
		public void StartProcessingAI()
		{
			// currentState is null when no container was marked initial, and this call then
			// throws.
			currentState.Enter();
		}
		
		public void ProcessStates(float lastExecuteInterval)
		{
			foreach (var asyncState in extraAsyncStates)
			{
				asyncState.Execute(lastExecuteInterval);
			}
			
			currentState.Execute(lastExecuteInterval);

			// States receive lastExecuteInterval, but the countdown uses Time.deltaTime. Example:
			// with an interval of 0.5 and a deltaTime of 0.2, the timer goes 0.3, 0.1, -0.1, so
			// transitions are tried on the third call.
			currentStateUpdateTime -= Time.deltaTime;

			if (currentStateUpdateTime < 0)
			{
				currentStateUpdateTime = checkNewStateInterval;
				TryEnterNewState();
			}
		}

		public void ResetStateMachine()
		{
			foreach (var state in statesHierarchy)
			{
				state.Release();
			}
			statesHierarchy.Clear();

			currentState?.Release();
			// If several states are marked as start, the last one enumerated wins. The chosen
			// state is not entered here.
			foreach (var aiState in aiStates.Values)
			{
				if (aiState.IsStartState)
				{
					currentState = aiState;
				}
			}
		}

		public void ExitCurrentState()
		{
			// With an empty stack the machine first tries a transition. Failing that, it re-enters
			// initialState, even when that is already the current state.
			if (statesHierarchy.Count == 0)
			{
				if (!TryEnterNewState())
				{
                    currentState.Release();
                    currentState = initialState;
                    currentState.Enter();
				}
			}
			else
			{
				// Popped states that can no longer enter are dropped, and the method recurses
				// until one enters or the stack is empty.
				var nextState = statesHierarchy.Pop();
                if (nextState.CanEnter())
				{
                    currentState.Release();
                    currentState = nextState;
                    currentState.Enter();
				}
				else
				{
					ExitCurrentState();
				}
			}
		}

		private void InitializeAIStates(List<AIControllerStateInfoContainer> statesInfo)
		{
			aiStates.Clear();
            // States are created in a first pass so that transitions resolved in the second pass
            // can refer to states listed later. A duplicate config type overwrites the earlier
            // state, and the last initial container sets both currentState and initialState.
            foreach (var stateContainer in statesInfo)
			{
				IAIState newState = stateContainer.aiState.Create(aiControlAspect.Owner);
                newState.IsStartState = stateContainer.isInitial;
                newState.ConfigureWithStateMachine(this);
                
                aiStates[stateContainer.aiState.GetObjectType()] = newState;
                
				if (newState.IsStartState)
				{
					currentState = newState;
					initialState = newState;
				}
			}

			foreach (var stateContainer in statesInfo)
			{
                aiStates[stateContainer.aiState.GetObjectType()].TransitionStates = TransitionsFromAIStateInfo(stateContainer);
			}
		}

		private List<IAIState> TransitionsFromAIStateInfo(AIControllerStateInfoContainer stateInfo)
		{
			List<IAIState> transitionsResult = new List<IAIState>();
			// Transitions keep their list order, which is their priority in TryEnterNewState. A
			// type with no matching state is logged and skipped.
			foreach (AIStateConfig transition in stateInfo.stateTransitions)
            {
                var transitionType = transition.GetObjectType();
                
                if (aiStates.ContainsKey(transitionType))
				{
                    transitionsResult.Add(aiStates[transitionType]);
					continue;
				}
				
				Debug.LogError("Can't find transition to AI state with type " + transition.GetObjectType());
			}

			return transitionsResult;
		}

		/// <summary>
		/// Stops InitializeAIAsyncStates from creating the async states twice until Release clears
		/// it.
		/// </summary>
		private bool isAsyncStatesInitalized;
		
		public void InitializeAIAsyncStates(AIDifficulty aiDifficulty, List<AIAsyncStateConfig> asyncStateConfigs)
		{
			if (isAsyncStatesInitalized)
			{
				return;
			}
			
			isAsyncStatesInitalized = true;
			foreach (var asyncStateConfig in asyncStateConfigs)
			{
				var newState = asyncStateConfig.Create(aiControlAspect.Owner);
				newState.Configure(this, aiDifficulty);
				extraAsyncStates.Add(newState);
			}
		}

		private bool TryEnterNewState()
		{
			// The first transition that allows normal entry and passes CanEnter wins. The current
			// state is released and pushed so that ExitCurrentState can return to it.
			foreach (var transition in currentState.TransitionStates)
			{
                if (transition.TransitionStateType != StateType.OnlyForceTransitions &&
                    transition.CanEnter())
				{
                    currentState.Release();
					statesHierarchy.Push(currentState);
                    currentState = transition;
                    transition.Enter();
					return true;
				}
			}

			return false;
		}

		public bool ForceEnterNextState(object[] elements)
		{
			// Same as TryEnterNewState, except that states marked OnlyTransitionsFromStates are
			// skipped and CanEnterForcefully(elements) decides entry.
			foreach (var transition in currentState.TransitionStates)
			{
				if (transition.TransitionStateType != StateType.OnlyTransitionsFromStates &&
				    transition.CanEnterForcefully(elements))
				{
					currentState.Release();
					statesHierarchy.Push(currentState);
					currentState = transition;
					transition.Enter();
					return true;
				}
			}

			return false;
		}
	}
}
