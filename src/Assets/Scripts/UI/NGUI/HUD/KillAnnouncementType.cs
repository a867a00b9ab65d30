/*
 * Kill announcement kinds; the default value 0 is DoubleKill, not Undefined.
 */
using UnityEngine;

namespace Assets.Scripts.UI.NGUI.HUD
{
    public enum KillAnnouncementType
    {
        DoubleKill,
        Unstoppable,
        Undefined,
    }
}
