/*
 * Turns the generic shop panel into the clothes wardrobe. On creation it subscribes to character
 * changes, sets up the ad buttons and gives every category the full category list. While the panel
 * is enabled, MatchGamePanel.NotShopClothesObjectsEnabled is false; disabling sets it back to
 * true. A character change or a clothes purchase choice re-applies the selected product to the
 * lobby model. It also shows only the subcategories the current character can use, switching to
 * the first usable one when the selection no longer fits.
 */
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ShopClothesPanel : ShopPanel
    {
        public void OnClickWardrobe()
        {
            OnMenuClickByName(CLOTHES_CATEGORY);
        }

        protected override void Awake()
        {
            // The event is static, so this subscription is removed in OnDestroy; otherwise the
            // event would keep calling a destroyed panel.
            CharactersPanel.OnCharacterChanged += OnCharacterChanged;
            
            InitializeAdsButtons();

            foreach (var shopCat in shopInfoContainer.categories)
            {
                shopCat.Init(shopInfoContainer.categories);
            }
        }

        protected override void OnDestroy()
        {
            Restart();
            CharactersPanel.OnCharacterChanged -= OnCharacterChanged;
        }

        protected override void OnEnable()
        {
            // The wardrobe starts from the clothes of the hero's loadout, which OnBack saves.
            PlayFabClothesCtrl.UpdateClothes();
            base.OnEnable();
            // The flag is set after base.OnEnable, so the base logic runs before those objects are
            // hidden.
            MatchGamePanel.NotShopClothesObjectsEnabled = false;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            MatchGamePanel.NotShopClothesObjectsEnabled = true;
        }

        private void OnCharacterChanged(string characterId, CharacterState characterState)
        {
            if (selectedProduct != null)
            {
                ChangePlayerModel(selectedProduct.productId, selectedCategory.TargetWeaponId);
            }

            // A selected subcategory refreshes every parent's visible children. If it is no longer
            // usable, the first usable sibling becomes the selection. The else branch handles a
            // selected category that is itself a parent.
            if (selectedCategory?.ParentCategories != null && selectedCategory.ParentCategories.Count > 0)
            {
                foreach (var parentCategory in selectedCategory.ParentCategories)
                {
                    ShowAvailableSubCategories(parentCategory);

                    if (!selectedCategory.AvailableForCurrentCharacter())
                    {
                        SelectFirstAvailableSubCategory(parentCategory);
                    }
                }
            }
            else if (selectedCategory?.SubCategories != null && selectedCategory.SubCategories.Count > 0)
            {
                ShowAvailableSubCategories(selectedCategory);

                if (!selectedCategory.AvailableForCurrentCharacter())
                {
                    SelectFirstAvailableSubCategory(selectedCategory);
                }
            }
        }

        protected override void ShowAvailableSubCategories(ShopCategory newCat)
        {
            // A null category, one with no target weapon, a non-clothes category or one with no
            // subcategories leaves the buttons as they are.
            if (string.IsNullOrEmpty(newCat?.TargetWeaponId) || !newCat.ClothesCategory || newCat.SubCategories.Count <= 0)
            {
                return;
            }

            foreach (var cat in newCat.SubCategories)
            {
                cat.ButtonSelector.Show = cat.AvailableForCurrentCharacter();
            }
        }

        protected override void TryUpdatePlayerModel(ShopCategory category, ShopProductUIHandler product)
        {
            if (category != null && category.ClothesCategory && lobbyPlayerModelController)
            {
                lobbyPlayerModelController.SetGameObjectActiveSafe(true);
                // The weapon comes from selectedCategory, not from the category argument.
                ChangePlayerModel(product.productId, selectedCategory.TargetWeaponId);
            }
        }

        protected override void ConfigureTitle()
        {
            // The empty body skips the base panel's title setup.
            return;
        }

        private void SelectFirstAvailableSubCategory(ShopCategory newCat)
        {
            foreach (var cat in newCat.SubCategories)
            {
                if (cat.AvailableForCurrentCharacter())
                {
                    SelectCategory(cat);
                    // Only the first usable subcategory in list order is selected. If none is
                    // usable, the current selection stays.
                    return;
                }
            }
        }

        [SerializeField, Header("Скорость смены перса")] private float modelFadeSpeed = 0.05f;

        #region PLAYER_MODEL

        private void ChangePlayerModel(string productId, string targetWeaponId = null)
        {
            // The speed is set before every swap, so the serialized modelFadeSpeed always applies.
            lobbyPlayerModelController.SetFadeSpeed(modelFadeSpeed);
            lobbyPlayerModelController.SetCharacterWithHat(gameObject.name, productId, targetWeaponId, false);
        }

        #endregion
    }
}
