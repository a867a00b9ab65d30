/*
 * Keeps the lobby model controller showing the local character, keyed by this GameObject's name,
 * whenever the component is enabled or the controller announces a local texture change.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

using JetBrains.Annotations;

namespace UI.UGUI
{
    public class LocalPlayerRenderTextureSeter : MonoBehaviour
    {
        [SerializeField]
        private LobbyPlayerModelController lobbyPlayerModelController;

        [UsedImplicitly]
        private void Awake()
        {
            // OnEnable doubles as the event handler. Because it is registered in Awake, it also
            // runs while the object is disabled.
            LobbyPlayerModelController.OnStartLocalPlayerTextureChange += OnEnable;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            LobbyPlayerModelController.OnStartLocalPlayerTextureChange -= OnEnable;
            lobbyPlayerModelController.Clear();
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            lobbyPlayerModelController.SetLocalCharacter(gameObject.name);
        }
    }
}
