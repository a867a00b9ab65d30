namespace Core.GameLogic.AI
{
	/// <summary>
	/// An AI state that the state machine executes beside the current state until it is released.
	/// </summary>
	public interface IAIAsyncState
	{
		void Configure(AIStateMachine stateMachine, AIDifficulty aiDifficulty);

		void Execute(float delaySinceLastExecute);

		void Release();
	}
}
