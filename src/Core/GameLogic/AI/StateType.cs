namespace Core.GameLogic.AI
{
	/// <summary>
	/// How the state machine may move into a state: only through the normal transitions from
	/// other states, only when forced (ForceEnterNextState), or both ways.
	/// </summary>
	public enum StateType
	{
		OnlyTransitionsFromStates,
		OnlyForceTransitions,
		AllTransitions
	}
}
