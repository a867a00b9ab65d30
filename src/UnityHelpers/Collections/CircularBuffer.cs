/*
 * Keeps a fixed-capacity ring of values indexed newest first: logical index 0 is the last value
 * added and Count - 1 the oldest. Each Add writes at nextIndex, which advances modulo the array
 * length, and every access maps logical indexes to slots through IndexToActualIndex. A full buffer
 * overwrites its oldest value on Add unless Autosize is set, in which case the array doubles
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityHelpers.Collections
{
    /// <summary>
    ///     Simple circular buffer (fixed size queue) implementation
    /// </summary>
    /// <typeparam name="T">Buffer element type</typeparam>
    public class CircularBuffer<T> : IEnumerable<T>, ICollection<T>
    {
        private T[] buffer;

        public T this[int index]
        {
            get => Get(index);
            set => Set(index, value);
        }

        public int Size
        {
            get => buffer.Length;
            set => Resize(value);
        }

        public int Count { get; private set; }

        public bool IsReadOnly => false;

        public bool Autosize { get; set; }

        /// <summary>
        /// Slot the next Add writes; together with Count it fixes where logical index 0 sits.
        /// </summary>
        private int nextIndex;

        public CircularBuffer(int size = 10, bool autosize = false)
        {
            buffer = new T[size];
            Autosize = autosize;
        }

        public virtual void Add(T newValue)
        {
            AddImpl(newValue);
        }

        private void AddImpl(T newValue)
        {
            if (Count >= buffer.Length && Autosize)
            {
                Resize(Count * 2);
            }

            // Without Autosize a full buffer overwrites its oldest slot and Count stays at
            // capacity; e.g. size 3 holding a, b, c with nextIndex 0, adding d writes slot 0 and
            // index 2 then maps to b.
            buffer[nextIndex] = newValue;
            nextIndex = (nextIndex + 1) % buffer.Length;
            if (Count + 1 <= buffer.Length)
            {
                Count += 1;
            }
        }

        public virtual void Clear()
        {
            nextIndex = Count = 0;
        }

        public void Add(CircularBuffer<T> otherBuffer, int maxCount = int.MaxValue)
        {
            // Walks from the oldest taken element to the newest, so otherBuffer's newest maxCount
            // values arrive here in the same newest-first order.
            for (int i = Math.Min(otherBuffer.Count, maxCount) - 1; i >= 0; i--)
            {
                AddImpl(otherBuffer[i]);
            }
        }

        public T Get(int index)
        {
            if (index >= Count)
            {
                throw new IndexOutOfRangeException(
                    $"You want get index out of range for CircularBuffer without Autoscale. index:{index}");
            }

            return buffer[IndexToActualIndex(index)];
        }

        public T GetOrDefault(int index, T defaultValue = default)
        {
            if (index >= Count)
            {
                return defaultValue;
            }

            return buffer[IndexToActualIndex(index)];
        }

        public virtual bool TrySet(int index, T value)
        {
            if (index >= buffer.Length && !Autosize)
            {
                return false;
            }

            Set(index, value);
            return true;
        }

        public void Set(int index, T value)
        {
            if (index >= buffer.Length)
            {
                if (Autosize)
                {
                    // Grows to twice max(Count, 1), doubling until index fits; e.g. Count 3 and
                    // index 13 give 6, 12, then 24.
                    int newSize = Math.Max(Count, 1) * 2;
                    while (index >= newSize)
                    {
                        newSize *= 2;
                    }

                    Resize(newSize);
                }
                else
                {
                    throw new IndexOutOfRangeException(
                        $"You want set index out of range for CircularBuffer without Autoscale. index:{index}");
                }
            }

            buffer[IndexToActualIndex(index)] = value;
            // Writing past Count makes every index up to this one live, whatever the gap slots
            // hold.
            if (index >= Count)
            {
                Count = index + 1;
            }
        }

        public void Insert(int index, T value)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException($"Wrong Insert index. index:{index}");
            }

            if (index == 0)
            {
                AddImpl(value);
                return;
            }

            if (index >= Count)
            {
                if (index >= buffer.Length && !Autosize)
                {
                    // Beyond capacity without Autosize the value is silently dropped.
                    return;
                }

                Set(index, value);
                return;
            }

            // Shifts values from index toward the older end one step each and carries the
            // displaced oldest along; e.g. c, b, a with Insert(1, x) gives c, x, b and carries a
            // to index 3, unless a full buffer without Autosize drops it.
            T valueForInsert = value;
            int indexesCount = Count - index;
            for (int i = 0; i < indexesCount; i++)
            {
                int needActualIndex = IndexToActualIndex(index + i);
                T pastElement = buffer[needActualIndex];
                buffer[needActualIndex] = valueForInsert;
                valueForInsert = pastElement;
            }

            if (Count >= buffer.Length && !Autosize)
            {
                return;
            }

            Set(Count, valueForInsert);
        }

        /// <summary>
        /// Forgets the oldest value, at index Count - 1, which is also what GetLast returns.
        /// </summary>
        public virtual bool RemoveLast()
        {
            if (Count <= 0)
            {
                return false;
            }

            --Count;
            return true;
        }

        public virtual T GetLast()
        {
            return Get(Count - 1);
        }

        public bool Contains(T item)
        {
            foreach (T element in this)
            {
                if (EqualityComparer<T>.Default.Equals(element, item))
                {
                    return true;
                }
            }

            return false;
        }

        public bool Remove(T item)
        {
            throw new IndexOutOfRangeException("Не сделан, удаляйте по индексу либо реализуйте:");
        }

        public void Resize(int newSize)
        {
            T[] newBuffer = new T[newSize];
            // Shrinking keeps only the newest newCount values.
            int newCount = Mathf.Min(newBuffer.Length, buffer.Length, Count);

            for (int i = 0; i < newCount; ++i)
            {
                int actualIndex = IndexToActualIndex(i);
                // Lays values out oldest at slot 0 to newest at slot newCount - 1, so with
                // nextIndex recomputed from Count the logical order is unchanged.
                newBuffer[newCount - i - 1] = buffer[actualIndex];
            }

            buffer = newBuffer;
            Count = newCount;
            nextIndex = Count % buffer.Length;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            for (int i = 0; i < Count; i++)
            {
                int actualIndex = IndexToActualIndex(i);
                array[arrayIndex + i] = buffer[actualIndex];
            }
        }

        #region Enumerator

        public IEnumerator<T> GetEnumerator()
        {
            for (var i = 0; i < Count; ++i)
            {
                int actualIndex = IndexToActualIndex(i);
                yield return buffer[actualIndex];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        ///     Rotate the given index by the current position.
        /// </summary>
        protected int IndexToActualIndex(int index)
        {
            // Checks only against the array length, not Count.
            if (index < 0 || index >= buffer.Length)
            {
                throw new IndexOutOfRangeException($"Wrong index convertion! index:{index}");
            }

            // Counts back from the slot before nextIndex with wrap-around; e.g. length 4 and
            // nextIndex 3 map index 0 to slot 2 and index 2 to slot 0.
            return (buffer.Length + (nextIndex - index - 1)) % buffer.Length;
        }
    }
}
