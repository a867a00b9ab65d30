/*
 * Disposes items from the front of a queue until no more than the given count remain, so the
 * newest entries survive.
 */
namespace UI.UGUI
{
    using System;
    using System.Collections.Generic;

    public static class QueueExtensions
    {
        public static void LeaveLastItems<T>(this Queue<T> queue, int amountForLeave)
            where T : IDisposable
        {
            if (queue == null) {
                return;
            }

            while (queue.Count > 0 && queue.Count > amountForLeave) {
                queue.Dequeue().Dispose();
            }
        }
    }
}
