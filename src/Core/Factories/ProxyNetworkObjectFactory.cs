/*
 * Links proxies and raw objects inside the pooling network factory. Outward-facing calls take and
 * return TProxy, while the cache underneath registers and stores the raw ReferenceObject.
 * Creation, lookup and reuse unwrap or rewrap through IProxyTarget.ProxyObject, so subclasses deal
 * only with raw objects through the three abstract hooks. Returning an object snapshots the proxy,
 * pools the raw object, then detaches it.
 */
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using UnityEngine.Networking;

namespace Core.Factories
{
	/// <summary>
	/// Обрабатывает проксируемые NetworkBehaviour-ы, которые не могут полнотстью кэшироватся как на клиенте так и на сервере. 
	/// Обьекты проксируются после создания на клиенте/сервере
	/// </summary>
	public abstract class ProxyNetworkObjectFactory<TObject, TPrototype, TCreateType, TProxy> : BaseNetworkObjectFactory<TObject, TPrototype, TCreateType>
		where TObject : class, IUseCache
		where TProxy : class, IProxyObject<TObject>, TObject, new()
		where TCreateType : struct
	{
		sealed public override void SendToCache(TObject cachedObject)
		{
			// Accepts either the proxy or the raw object. A raw object is mapped to its proxy
			// through IProxyTarget, and an object with neither is logged and not pooled.
			var proxy = cachedObject as IProxyObject<TObject> ?? (cachedObject as IProxyTarget<TObject>)?.ProxyObject as IProxyObject<TObject>;

			if (proxy == null)
			{
				Debug.LogError("SendToCache Object without proxy! " + cachedObject);
				return;
			}

			var obj = proxy.ReferenceObject;

			// Order matters: the snapshot needs the live target, and ReferenceObject is cleared
			// only after the base has pooled it. That leaves the proxy detached but still
			// answering from its snapshot.
			proxy.PreReleaseCache();

			base.SendToCache(obj);

			proxy.ReferenceObject = null;
		}

		sealed protected override TObject CreateNewObject(UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, TCreateType creationType, TPrototype prototype, short userId, System.Action<TObject> rawObjectAction = null, IGameObject creator = null)
		{
			TObject newNotProxiedObj = CreateNewNotProxyObject(position, rotation, creationType, prototype);
			// The proxy is taken from the raw object, so a component that does not expose a TProxy
			// gives null here even though the raw object is still initialised below.
			TProxy  newObj           = (newNotProxiedObj as IProxyTarget<TObject>)?.ProxyObject as TProxy;

			if (newNotProxiedObj != null)
				InitializeNewNotProxyObject(newNotProxiedObj, creationType, prototype, userId, rawObjectAction, creator);

			return newObj;
		}

		/// <summary>
		/// Creates a new object without proxy.
		/// </summary>
		protected abstract TObject CreateNewNotProxyObject(UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, TCreateType creationType, TPrototype prototype);

		/// <summary>
		/// Prepares a cached object without proxy for reuse.
		/// </summary>
		protected abstract void PrepareForReuseNotProxyObject(TObject cachedObject, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, TPrototype prototype,
															  short userId, System.Action<TObject> rawObjectAction = null, IGameObject creator = null);

		/// <summary>
		/// Initializes a newly created object without proxy.
		/// </summary>
		protected abstract void InitializeNewNotProxyObject(TObject newObject, TCreateType creationType, TPrototype prototype, short userId, System.Action<TObject> rawObjectAction = null, IGameObject creator = null);

		sealed protected override void RegisterInCache(TObject cachedObject, TPrototype prototype)
		{
			// Registration uses the raw object, which is what SendToCache later pushes; a
			// non-proxy argument passes null to the base.
			var referenceCachedObj = (cachedObject as IProxyObject<TObject>)?.ReferenceObject;

			base.RegisterInCache(referenceCachedObj, prototype);
		}


		sealed protected override TObject GetFromCache(TPrototype prototype, UnityEngine.Vector3 position,
													   UnityEngine.Quaternion rotation)
		{
			// The cache returns raw objects, which are rewrapped in their proxy; a raw object
			// without a TProxy yields null.
			return (base.GetFromCache(prototype, position, rotation) as IProxyTarget<TObject>)?.ProxyObject as TProxy;
		}

		sealed protected override void PrepareForReuse(TObject cachedObject, UnityEngine.Vector3 position,
													   UnityEngine.Quaternion rotation, TPrototype prototype,
													   short userId, System.Action<TObject> rawObjectAction = null, IGameObject creator = null)
		{
			var obj = cachedObject as IProxyObject<TObject>;
			// The hook always receives the raw object, or null when the argument is not a proxy.
			PrepareForReuseNotProxyObject(obj != null ? obj.ReferenceObject : null, position, rotation, prototype, userId, rawObjectAction, creator);
		}

		protected ProxyNetworkObjectFactory(GameObjectsCacheConfig settings) : base(settings)
		{
		}
	}
}
