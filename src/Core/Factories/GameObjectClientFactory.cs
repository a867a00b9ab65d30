/*
 * Builds client-side visual objects from GameObject prefabs for the pooling base factory. A new
 * object is cloned from the prefab and given an IVisualObject component if it lacks one. A reused
 * object is only moved, and the prefab's instance ID is the pool key.
 */
using Core.GameLogic.Aspects.Configs;
using Core.Visual;
using UnityEngine;

namespace Core.Factories
{
	public class GameObjectClientFactory : BaseObjectFactory<IVisualObject, GameObject>
	{
		public GameObjectClientFactory(GameObjectsCacheConfig settings) : base(settings)
		{

		}

		protected override IVisualObject CreateNewObject(Vector3 position, Quaternion rotation, GameObject prototype)
		{
			var gameObj = UnityEngine.Object.Instantiate(prototype, position, rotation);
			var visualObject = gameObj.GetComponent<IVisualObject>();

			// Plain prefabs get a SimpleVisualGameObject, so the method still returns a component
			// for them.
			if (visualObject == null)
				visualObject = gameObj.AddComponent<SimpleVisualGameObject>();
			
			VisualTransformHelper.AutoBuildVisualTransformsHierarchy(visualObject, true);
			
			return visualObject;
		}

		/// <summary>
		/// Reuse restores only position and rotation; this method leaves parent, scale and the
		/// visual-transform hierarchy untouched.
		/// </summary>
		protected override void PrepareForReuse(IVisualObject cachedObject, Vector3 position, Quaternion rotation, GameObject prototype)
		{
			cachedObject.transform.position    = position;
			cachedObject.transform.rotation    = rotation;
		}

		protected override int GetPrototypeId(GameObject prototype)
		{
			return prototype.GetInstanceID();
		}
	}
}
