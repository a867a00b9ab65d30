/*
 * Watches a list of objects by pairing each one with a ChangeWatcher over a state read from it.
 * Every state a watcher reports is forwarded through OnChange together with the object it belongs
 * to. The owner must call CheckChanges, for example each frame, to poll all watchers.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.UI.Common
{
    public class ArrayChangeWatcher<T1, T2> where T2 : IEquatable<T2>
    {
        
        public event Action<T1, T2> OnChange;
        
        List<ChangeWatcher<T2>> watchers = new List<ChangeWatcher<T2>>();

        public ArrayChangeWatcher
            (List<T1> monitoringObjects, 
            Func<T1, T2> getStateForObject, 
            Action<T1, T2> callbackOnChange)
        {
            // Subscribed before the loop because each ChangeWatcher reports its initial state from
            // its constructor, and that report already goes through OnChange.
            this.OnChange += callbackOnChange;

            for (int i = 0; i < monitoringObjects.Count; i++)
            {
                // Copied into a loop-local variable so each lambda captures its own object.
                var monitoringObject = monitoringObjects[i];
                var w = new ChangeWatcher<T2>(() => 
                { 
                    return getStateForObject(monitoringObject);
                }, (newState) => 
                { 
                    this.OnItemStateChanged(monitoringObject, newState);
                });
                
                watchers.Add(w);
            }
        }

        public void CheckChanges()
        {
            for (int i = 0; i < watchers.Count; i++)
            {
                watchers[i].CheckChanges();
            }
        }

        void OnItemStateChanged(T1 changedObject, T2 newState)
        {
            OnChange(changedObject, newState);
        }
    }
}
