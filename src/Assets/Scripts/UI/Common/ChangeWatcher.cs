/*
 * Polls a state getter and calls back when the value differs from the last one seen, compared with
 * IEquatable.Equals. The callback also receives the initial state once, directly from the
 * constructor.
 */
using System;
using Assets.Scripts.UI.Extensions;

namespace Assets.Scripts.UI.Common
{
    public class ChangeWatcher<T> where T : IEquatable<T>
    {
        
        public event Action<T> OnStateChanged;

        Func<T> getState;
        T previousState;

        public ChangeWatcher(Func<T> getState, Action<T> callbackOnChange)
        {
            this.getState = getState;
            this.previousState = getState();
            this.OnStateChanged += callbackOnChange;
            
            // Called directly rather than through the event, so the first report happens during
            // construction.
            callbackOnChange(previousState);
        }

        public void CheckChanges()
        {
            var state = getState();
            
            if (!this.previousState.Equals(state))
            {
                // Stored before invoking, so the same value is not reported again on the next
                // check.
                this.previousState = state;
                OnStateChanged.SafeInvoke(state);
            }
        }
    }
}
