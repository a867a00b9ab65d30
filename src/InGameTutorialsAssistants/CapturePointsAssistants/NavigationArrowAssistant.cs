/*
 * Turns its transform every frame to face the position last passed to SetDestination; before the
 * first call, that position is the world origin.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace InGameTutorialsAssistants.CapturePointsAssistants
{
	public class NavigationArrowAssistant : MonoBehaviour
	{
		private Vector3 destinationPosition;

		public void SetDestination(Vector3 destPosition)
		{
			destinationPosition = destPosition;
		}

		[UsedImplicitly]
		private void Update()
		{
			var direction = (destinationPosition - transform.position).normalized;
			
			transform.forward = direction;
		}
	}
}
