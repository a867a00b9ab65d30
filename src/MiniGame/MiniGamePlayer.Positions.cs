/*
 * Holds the mini game player's start position and _newChoords as Vector3 fields.
 */
using UnityEngine;

namespace MiniGame
{
    public partial class MiniGamePlayer
    {
        private Vector3 _playerStartPosition;
        private Vector3 _newChoords;
    }
}
