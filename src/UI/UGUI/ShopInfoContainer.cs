/*
 * Holds shop categories configured in the inspector. Each ShopCategory carries serialized setup
 * plus runtime-only lists: name, prefabs, tags, button, target weapon and subcategory names. Init
 * should run once all categories exist; it turns SubCategoriesNames into two-way links and fetches
 * the button's ButtonSelector. The availability checks consult UniqueItemsManager with
 * TargetWeaponId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI
{
    [Serializable]
    public class ShopCategory
    {
        [SerializeField]
        public string Name;

        [SerializeField]
        public List<TypedPrefab> SpecialObjects = new List<TypedPrefab>();

        [SerializeField]
        public ShopGroup ShopGroup;

        [SerializeField]
        public GameObject Button;

        [SerializeField]
        public List<string> DisplayItemsWithTags = new List<string>();
        
        [SerializeField]
        public List<GameObject> Prefabs = new List<GameObject>();

        [SerializeField]
        public List<string> SubCategoriesNames = new List<string>();

        [SerializeField]
        public bool ClothesCategory;
        
        [SerializeField]
        public string TargetWeaponId;

        /// <summary>
        /// NonSerialized lists start empty and are filled at runtime, not from the inspector.
        /// </summary>
        [NonSerialized]
        public List<ShopProductUIHandler> Handlers = new List<ShopProductUIHandler>();

        [HideInInspector]
        public ButtonSelector ButtonSelector;

        [NonSerialized]
        public List<ShopCategory> SubCategories = new List<ShopCategory>();
        [NonSerialized]
        public List<ShopCategory> ParentCategories = new List<ShopCategory>();

        /// <summary>
        /// Matches by Name against allCategories; each match becomes a subcategory and records this
        /// category as a parent, so a category can have several parents. Calling Init again adds
        /// the links a second time.
        /// </summary>
        public void Init(List<ShopCategory> allCategories)
        {
            if (SubCategoriesNames.Count > 0)
            {
                foreach (var cat in allCategories)
                {
                    if (SubCategoriesNames.Contains(cat.Name))
                    {
                        SubCategories.Add(cat);
                        cat.ParentCategories.Add(this);
                    }
                }
            }

            // Button must be assigned; GetComponent returns null if it has no ButtonSelector.
            ButtonSelector = Button.GetComponent<ButtonSelector>();
        }

        /// <summary>
        /// No target weapon means available to every character; otherwise the category is available
        /// if the weapon is not unique or is unique to the current character.
        /// </summary>
        public bool AvailableForCurrentCharacter()
        {
            if (string.IsNullOrEmpty(TargetWeaponId))
            {
                return true;
            }

            return !UniqueItemsManager.IsUniqueItem(TargetWeaponId) || UniqueItemsManager.IsUniqueItemForCurrentCharacter(TargetWeaponId);
        }

        /// <summary>
        /// Unlike AvailableForCurrentCharacter, an empty id gives false here.
        /// </summary>
        public bool UniqueForCurrentCharacter()
        {
            if (string.IsNullOrEmpty(TargetWeaponId))
            {
                return false;
            }

            return UniqueItemsManager.IsUniqueItemForCurrentCharacter(TargetWeaponId);
        }

    }

    public class ShopInfoContainer : MonoBehaviour {
        public List<ShopCategory> categories = new List<ShopCategory>();
    }
}
