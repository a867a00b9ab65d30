/*
 * Base class for the regular AI states that AIStateMachine stores and switches between. Initialize
 * casts the config to TStateConfig, and ConfigureWithStateMachine links the state to its machine.
 * Owner, ControlledUnit and the config-driven flags are then read through those two references.
 * Entry is gated by CanEnter, and Exit hands control back to the machine.
 */
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.AI
{
	/// <summary>
	/// Describes the abstract state of Control GameObject
	/// </summary>
	/// <typeparam name="TStateConfig">Type of state config</typeparam>
	public abstract class AIBaseState<TStateConfig>: IAIState where TStateConfig : AIStateConfig
	{
		protected TStateConfig Config;
		
		protected AIStateMachine StateMachine;

		protected IGameObject Owner => StateMachine?.Owner;
		public IGameObject ControlledUnit => StateMachine?.ControlledUnit;

		public List<IAIState> TransitionStates { get; set; }

		public bool IsStartState { get; set; }
		
		public virtual StateType TransitionStateType => Config.TransitionStateType;

		public StateLogic StateLogic => Config.StateLogic;

		public bool ResetMachineOnChangingUnit => Config.ResetMachineOnChangingUnit;

		public void Initialize<TState>(TState stateConfig) where TState : AIStateConfig
		{
			// The `as` cast gives null when the config is not a TStateConfig, and every property
			// that reads Config then throws.
			Config = stateConfig as TStateConfig;
		}

		public virtual void ConfigureWithStateMachine(AIStateMachine stateMachine)
		{
			StateMachine = stateMachine;
			
			// The subscription is made on the unit controlled at configure time. The handler
			// removes itself from whichever unit is controlled when it runs, so it reacts to at
			// most one creation event.
			IUnitRespawnControlAspect respawnAspect = ControlledUnit?.GetActiveAspect<IUnitRespawnControlAspect>();
			if (respawnAspect != null)
			{
				respawnAspect.OnUnitCreated += ReinitializeElements;
			}
		}

		private void ReinitializeElements()
		{
			IUnitRespawnControlAspect respawnAspect = ControlledUnit?.GetActiveAspect<IUnitRespawnControlAspect>();
			if (respawnAspect != null)
			{ 
				respawnAspect.OnUnitCreated -= ReinitializeElements;
			}
		}
		
		public bool CanEnter()
		{
			// Returns false whenever the machine or its unit is null. Subclasses add their own
			// conditions through CanEnterSpecific.
			return ControlledUnit != null && CanEnterSpecific();
		}

		protected virtual bool CanEnterSpecific()
		{
			return true;
		}

		public abstract void Enter();

		public void Exit()
		{
			StateMachine?.ExitCurrentState();
		}

		public abstract void Execute(float delaySinceLastExecute);

		public virtual void Release()
		{
			
		}
		
		/// <summary>
		/// Returning false means ForceEnterNextState never picks this state unless a subclass
		/// overrides this method.
		/// </summary>
		public virtual bool CanEnterForcefully(object[] elements)
		{
			return false;
		}
	}
}
