/*
 * Replaces whatever sits under a holder transform with a fresh copy of the icon prefab whose
 * object name matches an id, and exposes that copy as CurrentIcon. Any exception inside SetIcon is
 * logged rather than rethrown.
 */
using System;
using System.Linq;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Buttons
{
    [Serializable]
    public class IconSetter
    {
        [SerializeField] private RectTransform iconHolder;
        [SerializeField] private Image[] iconsPrefabs;

        public Image CurrentIcon { get; private set; }

        public void SetIcon(string id)
        {
            try
            {
                // Old children are removed before the lookup, so if a later step throws, the
                // holder is left empty.
                iconHolder.DestroyAllChilds();
                var iconPrefab = iconsPrefabs.FirstOrDefault(icon => icon?.name == id);

                if (iconPrefab == null)
                {
                    Core.Debug.LogErrorUI("Can't find icon for ID: " + id + " - using first icon in list=)");
                    iconPrefab = iconsPrefabs[0];
                }

                var newIcon = UnityEngine.Object.Instantiate(iconPrefab);
                // Passing false to SetParent keeps the prefab's local layout instead of its world
                // position.
                newIcon.transform.SetParent(iconHolder, false);
                CurrentIcon = newIcon;

                CurrentIcon.gameObject.SetActive(true);
            }
            catch (Exception e)
            {
                Core.Debug.LogError(e);
                Core.Debug.LogErrorUI("Error in Buttons. with id - " + id);
            }
        }
    }
}
