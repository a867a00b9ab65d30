/*
 * Serializable data for an unlockable item's button: id, required level, title and text, plus a
 * category name that is not serialized. It can be filled in the inspector through the
 * parameterless constructor or copied from a GameplayItemInfo. Every value has a public getter and
 * setter.
 */
using System;
using UI.UGUI;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    [Serializable]
    public class UnlockButtonInformation
    {
        [SerializeField]
        private string id;
        [SerializeField]
        private int level;
        [SerializeField]
        private string title;
        [SerializeField]
        private string text;

        /// <summary>
        /// Private and not marked SerializeField, so Unity does not save it; only the item
        /// constructor or the Name setter fills it.
        /// </summary>
        private string name;
    
        public UnlockButtonInformation()
        {
        }

        /// <summary>
        /// Copies the values once; later changes to itemInfo are not reflected here.
        /// </summary>
        public UnlockButtonInformation(GameplayItemInfo itemInfo)
        {
            id = itemInfo.itemId;
            level = itemInfo.requiredLevel;
            text = itemInfo.GetItemDescriptionKey();
            title = itemInfo.GetItemTitleKey();
            name = itemInfo.GetItemCategoryName();  
        }

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }
    }
}
