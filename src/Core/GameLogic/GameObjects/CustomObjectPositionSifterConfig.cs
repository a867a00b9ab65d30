/*
 * Looks up an IGameObject in the context by ContextId and returns a point DistanceOfAnObject ahead
 * of it, or behind it when OnTheBackOfAnObject is set, along GetDirectionSmart. When
 * SampleToNavmesh is on, the point is first snapped to the navmesh. A missing object yields
 * Vector3.zero.
 */
using Core.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.AI;

namespace Core.GameLogic.GameObjects
{
	[SerializeConfigInfo("Достаёт позицию IGameObject из контекста, согласно идентификатору")]
	public partial class CustomObjectPositionSifterConfig : ContextSiftterVector3Config
	{
		public override Vector3 Evaluate(ProcessContext context)
		{
			IGameObject obj = context.Get<IGameObject>(ContextId);

			if (obj == null)
			{
				return Vector3.zero;
			}

			var position = obj.Position;

			if (OnTheBackOfAnObject)
			{
				// Example: object at (0,0,0), direction (0,0,1), distance 2, back side set gives
				// (0,0,-2).
				position -= obj.GetDirectionSmart() * DistanceOfAnObject;
			}
			else
			{
				position += obj.GetDirectionSmart() * DistanceOfAnObject;
			}

			NavMeshHit hit;
			// Samples around the object's own position, not the offset one, within 5 units on area
			// mask 1. On a hit the offset is reapplied from the snapped point; on a miss the
			// unsnapped result stands.
			if (SampleToNavmesh && NavMesh.SamplePosition(obj.Position, out hit, 5f, 1))
			{
				if (OnTheBackOfAnObject)
				{
					position = hit.position - obj.GetDirectionSmart() * DistanceOfAnObject;
				}
				else
				{
					position = hit.position + obj.GetDirectionSmart() * DistanceOfAnObject;
				}
			}

			return position;
		}
	}
}
