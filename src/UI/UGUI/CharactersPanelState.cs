/*
 * Serializable mode of the characters panel: lobby view or granting a new character.
 */
using System;

namespace UI.UGUI
{
    [Serializable]
    public enum CharactersPanelState
    {
        InLobby,
        GrantNewCharacter
    }
}
