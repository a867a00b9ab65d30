/*
 * Wraps a PlayFab catalog item, or a slot with no item, with the data a workshop slot needs: price
 * info, chip flag, amount, parts limit, required level and handler state. Every state change goes
 * through TryUpdateState, which raises OnItemStateChange only when the state actually differs. The
 * slot handler listens to that event. The class also builds the item graphic and the localized
 * texts for locked slots and locked content.
 */
using System;
using System.Linq;
using Core.Helpers;
using Core.PlayFab.Structures;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class WorkshopItemUIInfo
    {
        public int SlotIndex { get; }
        public int RequiredLevel { get; private set; }
        public bool IsChipItem { get; private set; }
        public int Amount { get; private set; }
        public int PartsLimit { get; private set; }
        public WorkshopItemInfo ItemInfo { get; private set; }
        public string CatalogName => catalogItem?.CatalogVersion;
        public string ItemId => catalogItem?.ItemId;
        /// <summary>
        /// Starts as Unknown, so the first real state always counts as a change.
        /// </summary>
        public WorkshopHandlerState HandlerState { get; private set; } = WorkshopHandlerState.Unknown;

        public Action<WorkshopHandlerState> OnItemStateChange;

        private CatalogItem catalogItem;

        /// <summary>
        /// Loads the catalog data first, because the state is then derived from that item.
        /// </summary>
        public WorkshopItemUIInfo(CatalogItem catalogItem)
        {
            InitializeFromCatalogItem(catalogItem);
            TryRefreshState();
        }

        /// <summary>
        /// The chained constructor runs first and sets the given state and slot, with RequiredLevel
        /// 0. The catalog data then overrides RequiredLevel if the item info has one. The state is
        /// not recomputed from the item.
        /// </summary>
        public WorkshopItemUIInfo(CatalogItem catalogItem, WorkshopHandlerState handlerState, int slotIndex = 0):this(handlerState, slotIndex)
        {
            InitializeFromCatalogItem(catalogItem);            
        }

        /// <summary>
        /// Without a catalog item, CatalogName and ItemId are null and TryRefreshState does
        /// nothing.
        /// </summary>
        public WorkshopItemUIInfo(WorkshopHandlerState handlerState, int slotIndex, int requiredLevel = 0)
        {
            TryUpdateState(handlerState);
            SlotIndex = slotIndex;
            RequiredLevel = requiredLevel;
        }

        public void TryRefreshState()
        {
            if (catalogItem == null)
                return;

            var newState = WorkshopHelper.GetSourceHandlerState(catalogItem);
            TryUpdateState(newState);
        }

        public void SetProducedItemState()
        {
            TryUpdateState(WorkshopHandlerState.Produced);
        }

        public void SetInProductionItemState()
        {
            TryUpdateState(WorkshopHandlerState.InProduction);
        }

        public void CreateGraphic(GameObject defaultParent) => CreateGraphicObject(defaultParent);

        public void CreateGraphic(GameObject defaultParent, GameObject characterSpritesParent, out Image sprite) => sprite = CreateGraphicObject(defaultParent, characterSpritesParent);

        /// <summary>
        /// Chip items go under characterSpritesParent; other items go under parent. The sprite
        /// lookup receives the character id only for chips.
        /// </summary>
        private Image CreateGraphicObject(GameObject parent, GameObject characterSpritesParent = null)
        {
            if (catalogItem == null)
                return null;

            GameObject item;
            var characterId = catalogItem.GetCharacterId();

            if (catalogItem.IsChip())
                item = UIFactory.CreateItem(catalogItem, characterSpritesParent, UIFactory.GraphicType.Workshop);
            else
                item = UIFactory.CreateItem(catalogItem, parent, UIFactory.GraphicType.Workshop);

            item?.SetImageOnCenter();

            return item.GetSprite(catalogItem.IsChip() ? characterId : null);
        }

        private void InitializeFromCatalogItem(CatalogItem catalogItem)
        {
            this.catalogItem = catalogItem;
            // IsChipItem comes from the ItemClass string, which is a different check from the
            // IsChip() extension used elsewhere.
            IsChipItem = catalogItem.ItemClass == "PersonalChip";
            ItemInfo = PlayFabWorkshopCtrl.GetWorkshopItemInfo(catalogItem);
            PartsLimit = ExtractItemPartsLimit(catalogItem);
            Amount = ItemInfo.Amount;
            if (ItemInfo.RequiredWorkshopLevel.HasValue)
                RequiredLevel = ItemInfo.RequiredWorkshopLevel.Value;
        }

        /// <summary>
        /// Reasons are checked in order: an unpurchased buyable hero's chip, then the parts limit,
        /// then the level requirement. Example: RemainingUses 3, progress amounts totalling 2 and
        /// Amount 1 give 6. Since 6 &gt; PartsLimit 5, it reports that the limit is reached. A null
        /// RemainingUses skips the limit check.
        /// </summary>
        public string GetLockedContentText()
        {
            if (catalogItem.IsChip())
            {              
                var characterId = catalogItem.GetCharacterId();
                var characterInferface = PlayFabCharacterCtrl.CharactersInfo.FirstOrDefault(info => info.id == characterId);
                var chipIsBuyableForMonetization = characterInferface != null && characterInferface.IsBuyable;       

                if (chipIsBuyableForMonetization && !PlayFabCharacterCtrl.IsAvailableCharacter(characterId))
                    return Localization.Get("workshop_hero_not_purchased");
            }
            var itemInInventory = PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId);

            if (itemInInventory.RemainingUses.HasValue)
            {
                // Progress entries for other items count as 0.
                var progressChips = PlayFabWorkshopCtrl.PlayerData.Progress.Sum(item => item.ItemId == catalogItem.ItemId ? item.Amount : 0);
                var totalAmount = itemInInventory.RemainingUses + progressChips + ItemInfo.Amount;
                var partsLimt = PartsLimit;
                if (totalAmount > partsLimt && totalAmount.HasValue)
                    return Localization.Get("workshop_chips_limit_reached");
            }

            return string.Format(Localization.Get("workshop_level_required"), RequiredLevel);
        }

        /// <summary>
        /// Shows the next level. For example, RequiredLevel 4 shows 5, while the content text shows
        /// RequiredLevel unchanged.
        /// </summary>
        public string GetLockedSlotText() => $"{string.Format(Localization.Get("workshop_level_required"), RequiredLevel + 1)}";

        private int ExtractItemPartsLimit(CatalogItem catalogItem) => PlayFabInventoryCtrl.GetInventoryItemPartsLimit(catalogItem);

        /// <summary>
        /// Setting the same state again raises no event.
        /// </summary>
        private void TryUpdateState(WorkshopHandlerState newState)
        {
            if (newState == HandlerState)
                return;
            HandlerState = newState;
            OnItemStateChange?.Invoke(newState);
        }
    }
}
