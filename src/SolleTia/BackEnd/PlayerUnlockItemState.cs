using UnityEngine;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// The countdown of an item that is unlocking: the seconds left, and the coroutine that counts
    /// them down (null once it has stopped).
    /// </summary>
    public class PlayerUnlockItemState
    {
        public int unlockRemainingTime;
        public Coroutine unlockTimerCoroutine;
    }
}
