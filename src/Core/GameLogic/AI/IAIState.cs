using System.Collections.Generic;

namespace Core.GameLogic.AI
{
	/// <summary>
	/// A state of the AI state machine: entered, executed and released by the machine, which
	/// moves to one of its transition states.
	/// </summary>
	public interface IAIState
	{
		List<IAIState> TransitionStates { get; set; }

		bool IsStartState { get; set; }

		StateType TransitionStateType { get; }

		StateLogic StateLogic { get; }

		bool ResetMachineOnChangingUnit { get; }

		void ConfigureWithStateMachine(AIStateMachine stateMachine);

		bool CanEnter();

		void Enter();

		void Execute(float delaySinceLastExecute);

		void Release();

		bool CanEnterForcefully(object[] elements);
	}
}
