/*
 * Action config that sends an object to a point computed by a Vector3 sifter. Use evaluates Who
 * and To on the ProcessContext and looks up the mover's active IMovableAspect. If there is none,
 * it logs an error and stops. Otherwise it sets a path destination or teleports by TeleportType,
 * per MoveToObject; MovableToTarget only logs.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Behaviours;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	/// <summary>
	/// Отправляет объект в указанную точку.
	/// </summary>
	[Serializable]
	[SerializeConfigInfo("Отправляет объект в указанную точку.")]
	public class MoveToPointActionConfig : ActionConfig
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

		public override void Use(ProcessContext processContext)
		{
			var who = Who.Evaluate(processContext);
			// Unlike MoveToCustomPointActionConfig, there are no null or zero checks here, so a
			// position at the origin is still used.
			var position = To.Evaluate(processContext);

			var whoMovable = who.GetActiveAspect<IMovableAspect>();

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
					// CheckMovSpeed is passed through to TeleportTo in both teleport modes.
					whoMovable.TeleportTo(position, TeleportType.BySkill, CheckMovSpeed);
					break;
				case MoveToObject.ClientSimulatedTeleport:
					whoMovable.TeleportTo(position, TeleportType.ByClientSimulation, CheckMovSpeed);
					break;
			}
		}
	}
}
