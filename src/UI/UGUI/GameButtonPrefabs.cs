using System;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Prefabs of the lobby's buttons, reachable statically once the holder has woken: the
    /// character handler, and the perk buttons by perk id.
    /// </summary>
    public class GameButtonPrefabs : MonoBehaviour
    {
        [Serializable]
        public struct PerkButtonPrefab
        {
            public string perkId;
            public GameObject prefab;
        }

        [SerializeField] private GameObject charcaterLobbyHandlerPrefab;
        [SerializeField] private PerkButtonPrefab[] perkButtons = new PerkButtonPrefab[0];

        private static GameButtonPrefabs instance;

        public static GameObject CharcaterLobbyHandlerPrefab => instance != null ? instance.charcaterLobbyHandlerPrefab : null;

        /// <summary>
        /// Null when the perk id has no button.
        /// </summary>
        public static GameObject PerkIdToButton(string perkId)
        {
            if (instance == null)
            {
                return null;
            }
            foreach (var perkButton in instance.perkButtons)
            {
                if (perkButton.perkId == perkId)
                {
                    return perkButton.prefab;
                }
            }
            return null;
        }

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
