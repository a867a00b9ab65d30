/*
 * Returns the GameObject's component of type T, adding one if absent; a null or destroyed object
 * yields null through Unity's equality check.
 */
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	public static class GameObjectExtensions
	{
		public static T GetOrAddComponent<T>(this GameObject forObject) where T : Component
		{
			if (forObject == null)
				return null;
        
			var result = forObject.GetComponent<T>();
			return result != null ? result : forObject.AddComponent<T>();
		}
	}
}
