/*
 * Two Vector3 fields of the tutorial description: pixelOffcet and _worldPos.
 */
using UnityEngine;

public partial class UITutorialDescription
{
	private Vector3 pixelOffcet;
	private Vector3 _worldPos;
}
