/*
 * Searches the child hierarchies of the panels in the given lists, inactive objects included, for
 * a component of the requested type. The first match per type is cached, so later calls skip the
 * search while that component lives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Finds a window component among the panels of the given lists, inactive ones included. A
    /// found window is remembered by type until it is destroyed.
    /// </summary>
    public class WindowsContainer
    {
        private readonly List<PanelTypeEntry>[] panelLists;
        private readonly Dictionary<Type, MonoBehaviour> found = new Dictionary<Type, MonoBehaviour>();

        public WindowsContainer(List<PanelTypeEntry>[] panelLists)
        {
            this.panelLists = panelLists;
        }

        public T GetWindow<T>() where T : MonoBehaviour
        {
            // A destroyed component compares equal to null in Unity, so its stale entry falls
            // through to a new search that overwrites it.
            if (found.TryGetValue(typeof(T), out var cached) && cached != null)
            {
                return (T)cached;
            }

            foreach (var list in panelLists)
            {
                if (list == null)
                {
                    continue;
                }
                foreach (var entry in list)
                {
                    if (entry?.panelGameObject == null)
                    {
                        continue;
                    }
                    var window = entry.panelGameObject.GetComponentInChildren<T>(true);
                    if (window != null)
                    {
                        found[typeof(T)] = window;
                        return window;
                    }
                }
            }
            // A miss caches nothing, so every later call searches again.
            return null;
        }
    }
}
