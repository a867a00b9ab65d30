/*
 * Provides a hash set that can be changed while it is being enumerated. While any QueuedEnumerator
 * is open, Add, Remove and Clear record changes in an add queue and a remove queue instead of
 * touching the set; the enumerator skips elements queued for removal, and when the last enumerator
 * is disposed the queued removals and then additions are applied. Count and Contains report the
 * state as if the queues were already applied, while RealCount and RealContains see only the
 * stored set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityHelpers.Collections
{
    public class QueuedEnumerator<T> : IEnumerator<T>
    {
        private readonly IQueuedCollection<T> collection;
        private readonly IEnumerator<T> baseEnumerator;

        public QueuedEnumerator(IQueuedCollection<T> collection, IEnumerator<T> baseEnumerator)
        {
            this.collection = collection;
            this.baseEnumerator = baseEnumerator;
            this.collection.OnStartEnumerator();
        }

        /// <summary>
        /// Disposing is what ends queued mode: a caller driving the enumerator by hand must Dispose
        /// it, or the counter stays above zero and later changes stay queued.
        /// </summary>
        public void Dispose()
        {
            baseEnumerator.Dispose();
            Current = default;
            collection.OnEndEnumerator();
        }

        /// <summary>
        /// Skips elements queued for removal, so an element removed mid-loop is not visited later
        /// in the same pass; queued additions are not visited at all.
        /// </summary>
        public bool MoveNext()
        {
            bool res;
            bool isQueued = false;
            do
            {
                res = baseEnumerator.MoveNext();
                if (res)
                {
                    isQueued = collection.IsQuedElement(baseEnumerator.Current);
                }
            } while (res && isQueued);

            Current = baseEnumerator.Current;
            return res;
        }

        public void Reset()
        {
            baseEnumerator.Reset();
            Current = default;
        }

        public T Current { get; private set; }

        object IEnumerator.Current => this.Current;
    }

    public class QueuedHashSet<T> : IEnumerable<T>, IQueuedCollection<T>
    {
        private readonly HashSet<T> hashSet = new HashSet<T>();
        private readonly HashSet<T> addQueue = new HashSet<T>();
        private readonly HashSet<T> removeQueue = new HashSet<T>();
        /// <summary>
        /// Number of open enumerators; nonzero means changes are queued.
        /// </summary>
        private uint enumeratorCounter = 0;

        public int Count => this.hashSet.Count + this.addQueue.Count - this.removeQueue.Count;
        public int RealCount => this.hashSet.Count;

        /// <summary>
        /// Skips null elements and logs an exception from action instead of stopping, so one
        /// failing element does not end the loop; action may add or remove elements because the
        /// loop runs in queued mode.
        /// </summary>
        public void SafeForEach(Action<T> action)
        {
            foreach (var element in this)
            {
                try
                {
                    if (element != null)
                    {
                        action(element);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("SafeForEach Exception: " + e);
                }
            }
        }

        public bool Add(T newElement)
        {
            if (enumeratorCounter == 0)
            {
                return hashSet.Add(newElement);
            }

            // Re-adding an element queued for removal cancels the removal instead of queuing an
            // add.
            if (removeQueue.Contains(newElement))
            {
                removeQueue.Remove(newElement);
                return true;
            }

            if (hashSet.Contains(newElement))
            {
                return false;
            }

            return this.addQueue.Add(newElement);
        }

        public bool Remove(T elementForRemove)
        {
            if (enumeratorCounter == 0)
            {
                return this.hashSet.Remove(elementForRemove);
            }

            // Removing an element still waiting to be added cancels that add.
            if (addQueue.Contains(elementForRemove))
            {
                addQueue.Remove(elementForRemove);
                return true;
            }

            return removeQueue.Add(elementForRemove);
        }

        public void Clear()
        {
            addQueue.Clear();
            removeQueue.Clear();
            if (enumeratorCounter == 0)
            {
                hashSet.Clear();
                return;
            }

            // During enumeration Clear empties both queues and queues every stored element for
            // removal, so the current pass skips the rest.
            foreach (var commonElement in hashSet)
            {
                removeQueue.Add(commonElement);
            }
        }

        public bool Contains(T element)
        {
            return (!removeQueue.Contains(element)) && (hashSet.Contains(element) || addQueue.Contains(element));
        }

        public bool RealContains(T element)
        {
            return hashSet.Contains(element);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new QueuedEnumerator<T>(this, hashSet.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #region IQeuedCollection

        public bool IsQuedElement(T element)
        {
            return removeQueue.Contains(element);
        }

        public void OnStartEnumerator()
        {
            enumeratorCounter++;
        }

        public void OnEndEnumerator()
        {
            enumeratorCounter--;
            UpdateQued();
        }

        /// <summary>
        /// Applies queued changes only once no enumerator is open, removals first and then
        /// additions.
        /// </summary>
        private void UpdateQued()
        {
            if (enumeratorCounter != 0)
            {
                return;
            }

            if (removeQueue.Count > 0)
            {
                foreach (var element in removeQueue)
                {
                    hashSet.Remove(element);
                }

                removeQueue.Clear();
            }

            if (addQueue.Count > 0)
            {
                foreach (var element in addQueue)
                {
                    hashSet.Add(element);
                }

                addQueue.Clear();
            }
        }

        #endregion
    }
}
