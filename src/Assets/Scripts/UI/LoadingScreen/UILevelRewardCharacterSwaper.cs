/*
 * Holds an inspector-set list that pairs character ids with image objects; Awake is empty, so
 * nothing here reads it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.LoadingScreen
{
    public class UILevelRewardCharacterSwaper : MonoBehaviour
    {
        [SerializeField] private CharacterSprite[] characters;

        private void Awake()
        {
        }

        /// <summary>
        /// Serializable, so Unity stores each id and image pair in the inspector.
        /// </summary>
        [Serializable]
        private struct CharacterSprite
        {
            public string characterId;
            public GameObject image;
        }
    }
}
