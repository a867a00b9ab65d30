/*
 * Minimap component whose Update logs an error every frame while it is enabled.
 */
using UnityEngine;
using JetBrains.Annotations;
namespace Assets.Scripts.UI.MiniMap.Indicators
{

	public class UIMinimapBridgeIndicator : MonoBehaviour
	{
		[UsedImplicitly]
		private void Update()
		{
			Debug.LogError("REMOVEDD");
		}
	}
}
