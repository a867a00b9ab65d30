/*
 * Kinds of gravity shot; ConstantAngle, with value 0, is the sole kind.
 */
using System;

namespace Core.GameLogic.Guns
{
    [Serializable]
    public enum GravityShotType
    {
        ConstantAngle = 0
    }
}
