/*
 * Stores a flag and applies it to every listed object through SetActive when set; the getter
 * returns the last value set, starting at true, not the objects' actual state.
 */
using System;
using UnityEngine;

namespace ClientSideTutorials.Client.InGame.Ability.Wall
{
    /// <summary>
    /// A group of scene objects switched on and off together through Enabled.
    /// </summary>
    [Serializable]
    public class GameObjectsDisabler
    {
        [SerializeField] private GameObject[] gameObjects = new GameObject[0];

        private bool enabled = true;

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                foreach (var gameObject in gameObjects)
                {
                    // Null entries, such as empty inspector slots, are skipped.
                    if (gameObject != null)
                    {
                        gameObject.SetActive(value);
                    }
                }
            }
        }
    }
}
