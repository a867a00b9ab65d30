/*
 * NavMeshArea wraps a serialized int. FindNavmeshPoint samples the nearest navmesh point and
 * widens the radius on each miss.
 */
using UnityEngine;
using UnityEngine.AI;

namespace UnityHelpers {
	[System.Serializable]
	public class NavMeshArea {
		public int Value {
			get { return value; }
		}

		[SerializeField] private int value;
	}

	public static class NavMeshHelper {
		public static Vector3 FindNavmeshPoint(this Vector3 forPos, float radius, int mask = 1, int increaseStep = 0, int maxIncreaseCount = 1) {
			var increase = 0;
			// With radius 2, step 1 and count 3, the radii tried are 2, 3 and 4.
			for (var i = 0; i < maxIncreaseCount; i++) {
				NavMeshHit hit;
				if (NavMesh.SamplePosition(forPos, out hit, radius + increase, mask)) {
					return hit.position;
				}
				increase += increaseStep;
			}
			// When no sample hits, the input position comes back unchanged.
			return forPos;
		}
	}
}
