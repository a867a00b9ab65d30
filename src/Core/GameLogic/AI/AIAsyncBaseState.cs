using Core.GameLogic.GameObjects;

namespace Core.GameLogic.AI
{
	/// <summary>
	/// Describes a state of AI that will be executing asynchonously until it's released off manually
	/// </summary>
	public abstract class AIAsyncBaseState<TAsyncStateConfig> : IAIAsyncState where TAsyncStateConfig : AIAsyncStateConfig
	{
		protected TAsyncStateConfig Config;
		
		private AIStateMachine AIStateMachine;

		protected IGameObject ControlledUnit => AIStateMachine?.ControlledUnit;
		protected IGameObject Owner => AIStateMachine?.Owner;

		/// <summary>
		/// The cast with as leaves Config null if the type does not match.
		/// </summary>
		public virtual void Initialize<T>(T asyncStateConfig) where T : AIAsyncStateConfig
		{
			Config = asyncStateConfig as TAsyncStateConfig;
		}

		/// <summary>
		/// Must be called before ControlledUnit or Owner return anything non-null.
		/// </summary>
		public virtual void Configure(AIStateMachine stateMachine, AIDifficulty aiDifficulty)
		{
			AIStateMachine = stateMachine;
		}
		
		public abstract void Release();

		public abstract void Execute(float delaySinceLastExecute);
	}
}
