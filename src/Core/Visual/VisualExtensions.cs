/*
 * Creates a new empty GameObject named VisualRoot and returns the SimpleVisualGameObject component
 * added to it.
 */
using Core.Factories;
using UnityEngine;

namespace Core.Visual
{
	public static class VisualExtensions
	{
		public const string DEFAULT_ROOT_VISUAL_NAME = "VisualRoot";
		
		public static IVisualObject GreateEmptyVisualTransform()
		{
			GameObject prefab = new GameObject(DEFAULT_ROOT_VISUAL_NAME);
			return prefab.AddComponent<SimpleVisualGameObject>();
		}
	}
}
