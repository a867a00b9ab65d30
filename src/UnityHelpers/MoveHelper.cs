/*
 * Computes a velocity change that opposes motion. For example, velocity (3,0,0) with threshold
 * 0.1, walking speed 2 and fast delta 0.5 gives (-0.5,0,0).
 */
using UnityEngine;

namespace UnityHelpers {
	public class MoveHelper {
		public static Vector3 CalculateDecelerationDelta(Vector3 currentVelocity, float magnitudeDeceleRationDelta, float baseWalkingSpeed, float fastDecelerationDelta, float normalDecelerationDelta) {
			if (currentVelocity.magnitude > magnitudeDeceleRationDelta) {
				var decelerationDelta = (currentVelocity.magnitude > baseWalkingSpeed) ? fastDecelerationDelta : normalDecelerationDelta;
				return currentVelocity.normalized * -decelerationDelta;
			}
			// At or below the threshold, the whole velocity is cancelled.
			return currentVelocity * -1;
		}
	}
}
