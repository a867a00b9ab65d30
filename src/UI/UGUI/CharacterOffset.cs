/*
 * Serializable 2D offset keyed by a character id string.
 */
using System;
using UnityEngine;

namespace UI.UGUI
{
    [Serializable]
    public struct CharacterOffset
    {
        [SerializeField]
        public string CharacterId;
        [SerializeField]
        public Vector2 Offset;
    }
}
