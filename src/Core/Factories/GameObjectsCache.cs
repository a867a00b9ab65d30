/*
 * Pools scene objects per prefab ID. RegisterInCache records which prefab a live instance came
 * from and initialises it. SendToCache releases an object, parks it and pushes it onto that
 * prefab's stack, and GetObject pops from the stack, places the object and initialises it again.
 * The two dictionaries are linked through instance IDs: one maps each instance to its prefab, the
 * other maps each prefab to its idle instances. An object must be registered before it is sent to
 * the cache, or it is logged and not pooled.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Behaviours;
using UnityEngine;

namespace Core.Factories
{
	public class GameObjectsCache
	{
		/// <summary>
		/// Position given to each object that SendToCache parks.
		/// </summary>
		public static Vector3 DefaultCachedPosition { get; } = new Vector3(0, -10, 0);

		/// <summary>
		/// Prefab ID to idle instances; a stack, so the most recently returned object is reused
		/// first.
		/// </summary>
		private readonly Dictionary<int, Stack<IUseCache>> cachedObjects;
		/// <summary>
		/// Instance ID to the prefab ID it was registered with; an entry is removed only when a
		/// DestroyInCache object is sent back.
		/// </summary>
		private readonly Dictionary<int, int> cachedInstances;

		public GameObjectsCacheConfig Settings { get; }

		public GameObjectsCache(GameObjectsCacheConfig settings)
		{
			cachedObjects   = new Dictionary<int, Stack<IUseCache>>();
			cachedInstances = new Dictionary<int, int>();
			Settings        = settings;
		}

		public void RegisterInCache(IUseCache useCacheObject, IHasInstanceID prefabObject)
		{
			RegisterInCache(useCacheObject, prefabObject.GetInstanceID());
		}

		public void RegisterInCache(IUseCache useCacheObject, UnityEngine.Object prefabObject)
		{
			RegisterInCache(useCacheObject, prefabObject.GetInstanceID());
		}

		public void RegisterInCache(IUseCache useCacheObject, int prefabId)
		{
			var instanceID = useCacheObject.GetInstanceID();

			// The indexer overwrites, so registering the same instance twice re-points it to the
			// latest prefab ID.
			cachedInstances[instanceID] = prefabId;

			useCacheObject.InitializeCache();
		}

		public T GetObject<T>(int prefabId, Vector3 position, Quaternion rotation) where T : class, IUseCache
		{
			// Returns null for an unknown prefab and for an empty stack alike; the caller must
			// then create a fresh object.
			if (!cachedObjects.ContainsKey(prefabId)) return null;

			if (cachedObjects[prefabId].Count == 0) return null;

			// A direct cast, so a pooled object that is not a T throws InvalidCastException after
			// it has already left the stack.
			var useCacheObject = (T) cachedObjects[prefabId].Pop();

            useCacheObject.gameObject.transform.position    = position;
            useCacheObject.gameObject.transform.rotation    = rotation;
            // InitializeCache runs on every reuse as well as on registration, pairing with the
            // ReleaseCache call in SendToCache.
            useCacheObject.InitializeCache();

			return useCacheObject;
		}

		public T GetObject<T>(IHasInstanceID prefabObject, Vector3 position, Quaternion rotation) where T : class, IUseCache
		{
			return GetObject<T>(prefabObject.GetInstanceID(), position, rotation);
		}

		public T GetObject<T>(UnityEngine.Object prefabObject, Vector3 position, Quaternion rotation) where T : class, IUseCache
		{
			return GetObject<T>(prefabObject.GetInstanceID(), position, rotation);
		}

		public T GetObject<T>(IHasInstanceID prefabObject, Vector3 position) where T : class, IUseCache
		{
			return GetObject<T>(prefabObject.GetInstanceID(), position);
		}

		public T GetObject<T>(UnityEngine.Object prefabObject, Vector3 position) where T : class, IUseCache
		{
			return GetObject<T>(prefabObject.GetInstanceID(), position);
		}

		public T GetObject<T>(int prefabId, Vector3 position) where T : class, IUseCache
		{
			return GetObject<T>(prefabId, position, Quaternion.identity);
		}

		public T GetObject<T>(IHasInstanceID prefabObject) where T : class, IUseCache
		{
			return GetObject<T>(prefabObject.GetInstanceID());
		}

		public T GetObject<T>(UnityEngine.Object prefabObject) where T : class, IUseCache
		{
			return GetObject<T>(prefabObject.GetInstanceID());
		}

		public T GetObject<T>(int prefabId) where T : class, IUseCache
		{
			// The shortest overloads place the object at the world origin with identity rotation.
			return GetObject<T>(prefabId, Vector3.zero, Quaternion.identity);
		}


		public void SendToCache(IUseCache useCacheObject)
		{
			// Release runs before the receive type is checked, so objects that will be dropped
			// also get ReleaseCache.
			useCacheObject.ReleaseCache();
			
			switch (useCacheObject.CacheObjectReceiveType)
			{
				case CacheObjectReceiveType.DisableInCache:
					break;
					
				case CacheObjectReceiveType.DestroyInCache:
					// Destroy-type objects are forgotten rather than pooled, so a later
					// SendToCache for the same instance takes the unregistered branch.
					cachedInstances.Remove(useCacheObject.GetInstanceID());
					return;
					
				default:
					Debug.LogError("Not implemented CacheObjectReceiveType in cache! Type: " + useCacheObject.CacheObjectReceiveType);
					// An unknown receive type is logged but then pooled like DisableInCache.
					break;
			}

			if (useCacheObject.transform != null)
			{
				var objectTransform = useCacheObject.transform;
				// Detaching keeps the parked object from following a former parent that moves or
				// is destroyed.
				objectTransform.parent = null;
				objectTransform.position        = DefaultCachedPosition;
			}

			if (cachedInstances.ContainsKey(useCacheObject.GetInstanceID()))
			{
				int factoryCacheId = cachedInstances[useCacheObject.GetInstanceID()];
				
				// Stacks are created lazily on the first return for a prefab, which is why
				// GetObject must handle a missing key.
				if (!cachedObjects.ContainsKey(factoryCacheId)) 
					cachedObjects.Add(factoryCacheId, new Stack<IUseCache>());
				
				cachedObjects[factoryCacheId].Push(useCacheObject);
			}
			else
			{
				// Unregistered objects have already been released and parked at this point, but
				// they are only logged and never reach a stack.
				Debug.LogError("Пытаемся закинуть в кэш не проиниченный в кэше объект!!! " + useCacheObject.gameObject.name);
			}
		}
	}
}
