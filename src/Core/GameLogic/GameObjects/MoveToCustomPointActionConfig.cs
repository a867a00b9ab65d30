/*
 * Two action configs that move an object to a point produced by a Vector3 sifter. Each Use
 * evaluates Who for the mover and To for the position, then takes the mover's active
 * IMovableAspect. It dispatches on MoveToObject to either a path destination or a teleport of the
 * chosen TeleportType. MoveToCustomPointActionConfig also returns early on unset sifters or a zero
 * position, and afterwards runs its PostCreateActions with the same context.
 * MoveToCustomPointByObjectContextActionConfig has neither the early returns nor the post actions.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	/// <summary>
	/// Представялет собой действие движения к кастомной позиции 
	/// </summary>
	[Serializable]
	[SerializeConfigInfo("Представялет собой действие движения к кастомной позиции")]
	public class MoveToCustomPointActionConfig : ActionConfig
	{
		[SerializeField]
		[SerializeFieldName("Siftter Who", "Сифтер обьекта который будет двигаться")]
		public ContextSiftterIGameObjectConfig Who;

		[SerializeField]
		[SerializeFieldName("Siftter To", "Сифтер точки, в которую будет двигаться обьект")]
		public ContextSiftterVector3Config To;

		[SerializeField] [SerializeFieldName("MoveToObject", "По какому условию будет происходить движение")]
		public MoveToObject MoveToObject;


		[SerializeField]
		[SerializeFieldName("CheckMovSpeed", "если тру, то будем тпешить точно в позицию")]
		public bool CheckMovSpeed;

		[SerializeField]
		[ObjectIsCreated]
		[SerializeFieldName("Post Create Actions", "Действия после создания обьекта")]
		public ActionConfig[] PostCreateActions;

		public override void Use(ProcessContext processContext)
		{
			// Unset sifters end the call before any evaluation, so no error is logged for them.
			if (To == null)
				return;

			if (Who == null)
				return;

			var who = Who.Evaluate(processContext);
			var position = To.Evaluate(processContext);

			// A position equal to Vector3.zero ends the call, so a sifter yielding (0,0,0) moves
			// nothing and PostCreateActions are skipped.
			if (position == Vector3.zero)
				return;

			var whoMovable = who?.GetActiveAspect<IMovableAspect>();

			if (whoMovable == null)
			{
				Debug.LogError("You try move non movable aspect! Check action settings!");
				return;
			}

			switch (this.MoveToObject)
			{
				case MoveToObject.MovableToPoint:
					whoMovable.SetDestination(position);
					break;
				case MoveToObject.MovableToTarget:
					Debug.LogError("Doesn't support this type of moving!!!");
					break;
				case MoveToObject.Teleport:
					whoMovable.TeleportTo(position, TeleportType.BySkill, CheckMovSpeed);
					break;
				case MoveToObject.ClientSimulatedTeleport:
					whoMovable.TeleportTo(position, TeleportType.ByClientSimulation, CheckMovSpeed);
					break;
			}
			
			// Reached after every MoveToObject mode, including MovableToTarget, which only logs;
			// it is not reached after any early return above. Each post action gets the same
			// processContext, and the array and its entries must be non-null.
			foreach (var actions in PostCreateActions)
			{
				actions.Use(processContext);
			}
		}
	}

	/// <summary>
	/// Same dispatch as the class above, but without post actions and without the null or
	/// zero-position returns. Who and To must be set, since they are dereferenced directly.
	/// </summary>
	[Serializable]
	[SerializeConfigInfo("")]
	public class MoveToCustomPointByObjectContextActionConfig : ActionConfig
	{
		[SerializeField]
		[SerializeFieldName("Siftter Who", "Сифтер обьекта который будет двигаться")]
		public ContextSiftterIGameObjectConfig Who;

		[SerializeField]
		[SerializeFieldName("Siftter To", "Сифтер точки, в которую будет двигаться обьект")]
		public ContextSiftterVector3Config To;
		
		[SerializeField] 
		[SerializeFieldName("MoveToObject", "По какому условию будет происходить движение")]
		public MoveToObject MoveToObject;
		
		[SerializeField] 
		[SerializeFieldName("CheckMovSpeed", "если тру, то будем тпешить точно в позицию")]
		public bool CheckMovSpeed;

		public override void Use(ProcessContext processContext)
		{
			var caster = Who.Evaluate(processContext);
			var position = To.Evaluate(processContext);
			
			var whoMovable = caster.GetActiveAspect<IMovableAspect>();

			if (whoMovable == null)
			{
				Debug.LogError("You try move non movable aspect! Check action settings!");
				return;
			}

			switch (this.MoveToObject)
			{
				case MoveToObject.MovableToPoint:
					whoMovable.SetDestination(position);
					break;
				case MoveToObject.MovableToTarget:
					Debug.LogError("Doesn't support this type of moving!!!");
					break;
				case MoveToObject.Teleport:
					whoMovable.TeleportTo(position, TeleportType.BySkill, CheckMovSpeed);
					break;
				case MoveToObject.ClientSimulatedTeleport:
					whoMovable.TeleportTo(position, TeleportType.ByClientSimulation, CheckMovSpeed);
					break;
			}
		}
	}
}
