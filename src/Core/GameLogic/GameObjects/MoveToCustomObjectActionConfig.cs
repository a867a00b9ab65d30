/*
 * Serializable action config that moves one object toward another object picked through a custom
 * sifter. Use evaluates both sifters against the ProcessContext and fetches the mover's active
 * IMovableAspect. It then either sets a path destination or teleports to the target's Position,
 * depending on MoveToObject. A missing movable aspect is logged as an error, while a missing
 * target ends the call silently.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	/// <summary>
	/// Представялет собой действие движения к кастомнуму объекту 
	/// </summary>
	[Serializable]
	[SerializeConfigInfo("Представялет собой действие движения к кастомнуму объекту")]
	public class MoveToCustomObjectActionConfig : ActionConfig
	{
		[SerializeField]
		[SerializeFieldName("Siftter Who", "Сифтер обьекта который будет двигаться")]
		public ContextSiftterIGameObjectConfig Who;

		[SerializeField]
		[SerializeFieldName("Siftter To", "Сифтер объекта к которому будем двигаться")]
		public CustomIGameObjectSifterConfig To;

		[SerializeField]
		[SerializeFieldName("CheckMovSpeed", "если тру, то будем тпешить точно в позицию")]
		public bool CheckMovSpeed;

		[SerializeField] [SerializeFieldName("MoveToObject", "По какому условию будет происходить движение")]
		public MoveToObject MoveToObject;

		public override void Use(ProcessContext processContext)
		{
			// Null-conditional access lets an unset Who or To give null instead of throwing; both
			// nulls are handled below.
			var who = Who?.Evaluate(processContext);
			var toObject = To?.Evaluate(processContext);

			var whoMovable = who?.GetActiveAspect<IMovableAspect>();

			if (whoMovable == null)
			{
				Debug.LogError("You try move non movable aspect! Check action settings!");
				return;
			}

			// This check comes after the movable check, so a null target with a valid mover
			// returns without any log.
			if (toObject == null)
				return;

			switch (this.MoveToObject)
			{
				case MoveToObject.MovableToPoint:
					whoMovable.SetDestination(toObject.Position);
					break;
				// MovableToTarget only logs an error here, and the object does not move.
				case MoveToObject.MovableToTarget:
					Debug.LogError("Doesn't support this type of moving!!!");
					break;
				case MoveToObject.Teleport:
					// CheckMovSpeed is forwarded unchanged; the two teleport modes differ only in
					// the TeleportType passed.
					whoMovable.TeleportTo(toObject.Position, TeleportType.BySkill, CheckMovSpeed);
					break;
				case MoveToObject.ClientSimulatedTeleport:
					whoMovable.TeleportTo(toObject.Position, TeleportType.ByClientSimulation, CheckMovSpeed);
					break;
			}
		}
	}
}
