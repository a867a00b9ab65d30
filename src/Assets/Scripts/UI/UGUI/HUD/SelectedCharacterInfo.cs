using System;
using UnityEngine;

namespace Assets.Scripts.UI.UGUI.HUD
{
    /// <summary>
    /// Inspector entry pairing a character's PlayFab id with the sprite of its switch button.
    /// </summary>
    [Serializable]
    public class SelectedCharacterInfo
    {
        public string CharacterId;
        public Sprite CharacterSprite;
    }
}
