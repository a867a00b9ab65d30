/*
 * Abstract base that requires OnDestroyLocalPlayer and gives Start and OnDestroy empty overridable
 * bodies.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Progress {
  public abstract class UIPlayerRelatedMonoBehaviour : MonoBehaviour {
    protected abstract void OnDestroyLocalPlayer();

    protected virtual void Start() {
    }

    protected virtual void OnDestroy() {
    }
  }
}
