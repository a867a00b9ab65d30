/*
 * Action config that sends one object toward another, both picked by object sifters from the
 * ProcessContext. Use gets the mover's active IMovableAspect and branches on MoveToObject. It
 * either sets a destination at the target's current transform position, hands the target itself to
 * SetDestinationTarget, or teleports to the target's Position with the chosen TeleportType.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Behaviours;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	/// <summary>
	/// Отправляет объект в указанную точку.
	/// Использует IMovableAspect.SetDestination()
	/// </summary>
	[Serializable]
	[SerializeConfigInfo("Отправляет объект в указанную точку. Использует IMovableAspect.SetDestination()")]
	public class MoveToObjectActionConfig : ActionConfig
	{
		[SerializeField]
		[SerializeFieldName("Siftter Who", "Сифтер обьекта который будет двигаться")]
		public ContextSiftterIGameObjectConfig Who;

		[SerializeField]
		[SerializeFieldName("Siftter To", "Сифтер объекта к которому будем двигаться")]
		public ContextSiftterIGameObjectConfig To;

		[SerializeField] [SerializeFieldName("MoveToObject", "По какому условию будет происходить движение")]
		public MoveToObject MoveToObject;

		[SerializeField]
		[SerializeFieldName("CheckMovSpeed", "если тру, то будем тпешить точно в позицию")]
		public bool CheckMovSpeed;

		public override void Use(ProcessContext processContext)
		{
			// Both sifters must be set and must yield objects, as the results are used without
			// null checks.
			var who = Who.Evaluate(processContext);
			var toObject = To.Evaluate(processContext);

			var whoMovable = who.GetActiveAspect<IMovableAspect>();

			if (whoMovable == null)
			{
				Debug.LogError("You try move non movable aspect! Check action settings!");
				return;
			}

			switch (this.MoveToObject)
			{
				case MoveToObject.MovableToPoint:
					// Only the position at call time is passed here, while MovableToTarget below
					// passes the object itself.
					whoMovable.SetDestination(toObject.transform.position);
					break;
				case MoveToObject.MovableToTarget:
					whoMovable.SetDestinationTarget(toObject);
					break;
				case MoveToObject.Teleport:
					whoMovable.TeleportTo(toObject.Position, TeleportType.BySkill, CheckMovSpeed);
					break;
				case MoveToObject.ClientSimulatedTeleport:
					whoMovable.TeleportTo(toObject.Position, TeleportType.ByClientSimulation, CheckMovSpeed);
					break;
			}
		}
	}
}
