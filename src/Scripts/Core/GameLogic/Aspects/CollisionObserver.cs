/*
 * Gets or adds a component that reports its object through OnExit when the object is disabled or
 * destroyed.
 */
using System;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects
{
	public class CollisionObserver : MonoBehaviour
	{
		public Action<GameObject> OnExit;

		public static CollisionObserver GetCollisionObserver(GameObject obj)
		{
			var collisionObj = obj.GetComponent<CollisionObserver>();
			if (collisionObj == null)
				collisionObj = obj.AddComponent<CollisionObserver>();
						
			return collisionObj;
		}
		
		/// <summary>
		/// Destroying an active object runs both callbacks, so OnExit can fire twice. The Contains
		/// guard in CollisionAspect ignores the second call.
		/// </summary>
		protected void OnDisable()
		{
			OnExit?.Invoke(gameObject);
		}

		protected void OnDestroy()
		{
			OnExit?.Invoke(gameObject);
		}
	}
}
