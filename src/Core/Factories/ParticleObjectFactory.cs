/*
 * Spawns particle effects through the proxying network factory. The raw particle is cloned from
 * the prefab in the config's particle options, then given its creator, initialised with the config
 * and passed to the optional callback. Reused particles get the same set-up after being moved, and
 * the config's instance ID is the pool key.
 */
using Core.Visual.Particles;
using UnityEngine;

namespace Core.Factories
{
	public class ParticleObjectFactory : ProxyNetworkObjectFactory<IParticleObject, ParticleConfig, ParticleFabricCreationType, ProxyParticleObject>
	{
		public ParticleObjectFactory(GameObjectsCacheConfig settings) : base(settings)
		{
		}

		protected override IParticleObject CreateNewNotProxyObject(Vector3 position, Quaternion rotation, ParticleFabricCreationType creationType, ParticleConfig prototype)
		{
			var opt = prototype.GetParticleOptions();
			// A missing prefab yields null, so the proxying base factory skips initialisation and
			// returns no proxy.
			if (opt.ParticlePrefab == null)
			{
				Debug.LogErrorUI($"missed FX prefab in config: { prototype.name }");
				return null;
			}

			var gameObj = UnityEngine.Object.Instantiate(opt.ParticlePrefab, position, rotation);
			// Null when the prefab has no IParticleObject component.
			var particle= gameObj.GetComponent<IParticleObject>();

			return particle;
		}


		protected override void InitializeNewNotProxyObject(IParticleObject newObject, ParticleFabricCreationType creationType, ParticleConfig prototype, short userId, System.Action<IParticleObject> rawObjectAction = null, Core.GameLogic.GameObjects.IGameObject creator = null)
		{
			newObject.CreatorParticle = creator;

			newObject?.Initialize(prototype);

            rawObjectAction?.Invoke(newObject);
		}


		protected override void PrepareForReuseNotProxyObject(IParticleObject cachedObject, Vector3 position, Quaternion rotation, ParticleConfig prototype,
															  short userId, System.Action<IParticleObject> rawObjectAction = null, Core.GameLogic.GameObjects.IGameObject creator = null)
		{
			cachedObject.transform.position = position;
			cachedObject.transform.rotation = rotation;
			cachedObject.CreatorParticle    = creator;

			// Initialize runs before the callback, so rawObjectAction receives an already
			// configured particle.
			cachedObject.Initialize(prototype);

			rawObjectAction?.Invoke(cachedObject);
		}

		protected override int GetPrototypeId(ParticleConfig prototype)
		{
			return prototype.GetInstanceID();
		}
	}
}
