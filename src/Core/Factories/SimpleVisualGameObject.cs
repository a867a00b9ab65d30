/*
 * Visual object cached by deactivation: InitializeCache activates its GameObject and ReleaseCache
 * deactivates it. Its interface members map straight to the Unity component's gameObject,
 * transform and instance id.
 */
using Core.GameLogic.Behaviours;
using Core.Visual;
using UnityEngine;

namespace Core.Factories {
  [DisallowMultipleComponent]
  public class SimpleVisualGameObject : SimpleVisualTransform, IVisualObject {
    public CacheObjectReceiveType CacheObjectReceiveType { get => CacheObjectReceiveType.DisableInCache; }

    public void InitializeCache() { gameObject.SetActive(true);  }
    public void ReleaseCache()    { gameObject.SetActive(false); }

    UnityEngine.GameObject IMonoBehaviour.gameObject { get => gameObject; }
    UnityEngine.Transform        IHasTransform.transform { get => transform; }
    int                                        IHasInstanceID.GetInstanceID() => GetInstanceID();
  }
}
