/*
 * A BotsSpawnTowerArea subtype with one base-type value that can be set in the Unity inspector.
 */
using UnityEngine;
namespace Core.GameLogic.AI
{
	public class WDBotSpawnBaseTowerArea : BotsSpawnTowerArea
	{
		[SerializeField]
		public WDBaseTowerSpawnAreaType BaseType;
	}
}
