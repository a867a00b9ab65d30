using System;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// An unlockable item the player holds: unlocked when unlockStartDate is DateTime.MinValue,
    /// else still unlocking since that date.
    /// </summary>
    public class PlayerUnlockItem
    {
        public string itemId;
        public DateTime unlockStartDate;
    }
}
