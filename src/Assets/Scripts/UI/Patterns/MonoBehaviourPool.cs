/*
 * Keeps a stack of inactive clones of one prefab under a shared parent so they can be reused. The
 * constructor fills the stack. Take pops and activates a clone, or makes a new active one when the
 * stack is empty. Release deactivates an item and pushes it back. Initialize should run before the
 * first Take so stored and later clones get the same setup.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Extensions;
using UnityEngine;

namespace Assets.Scripts.UI.Patterns
{
    public class MonoBehaviourPool<T> where T:Component
    {
        /// <summary>
        /// Holds only inactive instances, so its count is how many are ready, not how many exist.
        /// </summary>
        private Stack<T> objectsPool;

        private T prefab;

        private Transform parent;

        private Action<T> initializer;

        /// <summary>
        /// Checked once on the prefab; every clone is treated as having the prefab's IPoolObject
        /// status.
        /// </summary>
        private bool isInheritPoolObjectInterface;

        public MonoBehaviourPool(T prefab, Transform parent, int countInPool)
        {
            this.parent = parent;
            this.prefab = prefab;
            // countInPool is both the initial capacity and the number of pre-created instances;
            // zero creates none, and a negative value makes the Stack constructor throw.
            objectsPool = new Stack<T>(countInPool);
            isInheritPoolObjectInterface = prefab is IPoolObject;

            for (int i = 0; i < countInPool; i++)
            {
                T item = CreateItem(prefab);
                objectsPool.Push(item);
            }
        }

        public void Initialize(Action<T> initializer)
        {
            // Stored so CreateItem applies it to clones that Take makes later.
            this.initializer = initializer;

            foreach (var item in objectsPool)
            {
                initializer.Invoke(item);
            }
        }

        private T CreateItem(T template, bool isEnabled = false)
        {
            T item = UnityEngine.Object.Instantiate(template);
            item.gameObject.SetActive(isEnabled);
            item.transform.SetParent(parent, false);

            // No initializer is set while the constructor runs, so pre-created items get it only
            // through Initialize.
            initializer.SafeInvoke(item);
            
            if(item is IAutoReleasable<T> releasable)
            {
                // Lets the item return itself to the pool by raising OnNeedRelease.
                releasable.OnNeedRelease += Release;
            }

            return item;
        }

        public T Take()
        {
            T item;

            if (objectsPool.Count > 0)
            {
                item = objectsPool.Pop();
                item.gameObject.SetActive(true);
            }
            else
            {
                item = CreateItem(prefab, true);
            }

            if(isInheritPoolObjectInterface)
            {
                (item as IPoolObject).OnTake();
            }

            return item;
        }

        public void Release(T item)
        {
            if (item != null)
            {
                // If this check fails the item is not pushed back, but OnRelease still runs.
                if (item.gameObject != null)
                {
                    item.gameObject.SetActive(false);
                    objectsPool.Push(item);
                }

                if (isInheritPoolObjectInterface)
                {
                    (item as IPoolObject).OnRelease();
                }
            }
        }

        public int IndicatorPrefabInstanceID() => prefab.gameObject.GetInstanceID();
    }
}
