/*
 * Tints an icon white or gray from a supplied availability check, routed through a ChangeWatcher
 * that calls OnAvailableStateChanged. Nothing is checked until the owner calls UpdateColorIfNeed.
 */
using System;
using Assets.Scripts.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Reinforcements
{
    public class IconAvailableColorController
    {
        private Image icon;
        private readonly ChangeWatcher<bool> isAvailableWatcher;
        
        Color inactiveColor = Color.gray;
        Color activeColor = Color.white;
        public IconAvailableColorController(Image icon, Func<bool> isAvailable)
        {
            this.icon = icon;
            this.isAvailableWatcher = new ChangeWatcher<bool>(isAvailable, OnAvailableStateChanged);
        }
        private void OnAvailableStateChanged(bool isAvailable)
        {
            this.icon.color = isAvailable ? activeColor : inactiveColor;
        }
        /// <summary>
        /// Call this regularly, for example each frame, to re-evaluate availability.
        /// </summary>
        public void UpdateColorIfNeed()
        {
            this.isAvailableWatcher.CheckChanges();
        }
    }
}
