/*
 * Each frame, aims the camera at this object's position whenever a camera instance exists.
 */
using UnityEngine;
using Core.GameLogic.Aspects.Visual;


public class TutorialCameraAnchor : MonoBehaviour
{
	private void Update()
	{
		CameraVisualAspect.Instance?.SetLookAtWorldPosition(this.transform.position, false);
	}
}
