/*
 * Controls a weapon button, using the Id inherited from UIHandler. Refresh fetches the gun model
 * for that Id. RefreshGunInstance then picks the background by star count through UpdateMainBack
 * and rebuilds up to two perk icons in perkPos1 and perkPos2, skipping expired perks and
 * optionally filling empty slots. The other public methods change the same visuals afterwards:
 * source background, perk removal marks and inventory-style expiration display.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Core;
using Core.Extensions;
using Network;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Вешается на кнопки с оружием
    /// </summary>
    public class WeaponUIHandler : UIHandler
    {
        #region Defines

        [Serializable]
        public struct RankOption
        {
            public GameObject backSpriteObj;
            public Sprite backSprite;
        }
        public Sprite orangeSelectionSprite;
        public Button actionButton;
        public GameObject weaponSprite;
        public GameObject sourceBack;

        /// <summary>
        /// Первая позиция установки пика
        /// </summary>
        public Transform perkPos1;

        /// <summary>
        /// Вторая позиция установки пика
        /// </summary>
        public Transform perkPos2;

        #endregion

        #region Public props
        private bool tutorState;
        /// <summary>
        /// The setter also enables or disables this component to match the tutorial flag.
        /// </summary>
        public bool TutorialState
        {
            get
            {
                return tutorState;
            }
            set
            {
                tutorState = value;
                enabled = value;
            }
        }

        public void ShowPerks(bool show)
        {
            perkPos1.gameObject.SetActive(show);
            perkPos2.gameObject.SetActive(show);
        }

        public void Refresh(bool addEmptyPerkSlots = false)
        {
            var gunItem = PlayFabInventoryGuns.GetGunModelByPrototype(Id);
            RefreshGunInstance(gunItem, addEmptyPerkSlots);
        }

        public void SetSourceBack()
        {
            // Passing -1 hides the weapon sprite and sets the displayed rank to -1. The rank then
            // equals it, so UpdateMainBack returns and the current background stays active.
            UpdateMainBack(-1);
            if (sourceBack != null) sourceBack.SetActive(true);
            // The target graphic is switched to sourceBack only when it is
            // assigned.
            if (sourceBack != null) GetComponent<Button>().targetGraphic = sourceBack.GetComponent<Image>();
        }

        #endregion

        private DescriptionUnit description;

        public RankOption[] ranksOptions;
        /// <summary>
        /// 0 - white
        /// 1 - blue
        /// 2 - purple
        /// 3 - gold
        /// </summary>
        private int currentDisplayRank = -1;

        /// <summary>
        /// The background object currently shown, deactivated before another rank's object is
        /// activated.
        /// </summary>
        private GameObject mainBack;
        /// <summary>
        /// Last clamped rank, read later by ConfigureButtonBackground; it is 0 until a rank is
        /// first applied.
        /// </summary>
        private int savedRank;

        /// <summary>
        /// Does nothing when the rank is already shown or no options are configured. Otherwise the
        /// rank is clamped into the option range: 5 stars with 4 options selects index 3. The
        /// chosen object is activated and given that option's sprite.
        /// </summary>
        private void UpdateMainBack(int rank)
        {
            if (rank < 0)
            {
                if (weaponSprite != null) weaponSprite.SetActive(false);
                currentDisplayRank = -1;
            }
            if (rank == currentDisplayRank || ranksOptions == null || ranksOptions.Length == 0) return;
            
            if (mainBack!=null) mainBack.SetActive(false);
            rank = Mathf.Clamp(rank, 0, ranksOptions.Length - 1);
            var rankOption = ranksOptions[rank];
            mainBack = rankOption.backSpriteObj;
            mainBack.SetActive(true);
            mainBack.GetComponent<Image>().sprite = rankOption.backSprite;
            savedRank = rank;
            currentDisplayRank = rank;
        }

        /// <summary>
        /// Отмечает перки на оружии, как удаленные
        /// </summary>
        /// <param name="perkNames"></param>
        public void MarkPerksAsRemoved(List<string> perkNames)
        {
            // Each slot is checked by the first id of its perk handler. A match is marked as
            // removed and its object destroyed.
            var perkUIHandler = perkPos1.GetComponentInChildren<PerkUIHandler>();
            if (perkUIHandler != null && perkNames.Contains(perkUIHandler.ids[0]))
            {
                perkUIHandler.SetAsRemoved();
                Destroy(perkUIHandler.gameObject);
            }
            perkUIHandler = perkPos2.GetComponentInChildren<PerkUIHandler>();
            if (perkUIHandler != null && perkNames.Contains(perkUIHandler.ids[0]))
            {
                perkUIHandler.SetAsRemoved();
                Destroy(perkUIHandler.gameObject);
            }
        }

        /// <summary>
        /// Меняет состояние кнопки на базе данных оружия
        /// </summary>
        /// <param name="gunItem"></param>
        /// <param name="addEmptyPerkSlots"></param>
        private void RefreshGunInstance(PlayFabGunData gunItem, bool addEmptyPerkSlots = false)
        {
            if (description == null)
            {
                description = GetComponent<DescriptionUnit>(); // Заполняем описание
            }
            
            // The description component is cached before this check, so it is filled even for a
            // gun with no item id.
            if (string.IsNullOrEmpty(gunItem.ItemId)) return;

            var stars = GunVisualCtrl.CalculateStars(gunItem.ItemId);
            UpdateMainBack(stars);
            
            bool atLeastOnePerkActive = false;
            bool atLeast2PerkActive = false;
            
            // Проверяем установленные пики
            if (gunItem.ActivePerks != null &&
                gunItem.ActivePerks.Length != 0)
            {
                for (var i = 0; i < gunItem.ActivePerks.Length; i++)
                {
                    // Проверяем, не просрочен ли установленный на оружие пик
                    if (gunItem.ActivePerks[i].expirationDate <= DateTime.UtcNow) continue;
                    
                    // Perk index 0 goes to slot 1 and index 1 to slot 2; further perks are
                    // ignored. Each slot is cleared first, so repeated refreshes do not stack
                    // icons.
                    if (i == 0 && perkPos1 != null)
                    {
                        perkPos1.DestroyAllChilds();
                        var perk = UIHelper.AddChild(perkPos1.gameObject,GameButtonPrefabs.PerkIdToButton(gunItem.ActivePerks[i].Name));
                        if (perk)
                        {
                            perk.GetComponent<PerkUIHandler>()?.SetExpiration(gunItem.ActivePerks[i].expirationDate);
                            atLeastOnePerkActive = true;
                        }
                    }
                    if (i == 1 && perkPos2 != null)
                    {
                        perkPos2.DestroyAllChilds();
                        var perk = UIHelper.AddChild(perkPos2.gameObject,GameButtonPrefabs.PerkIdToButton(gunItem.ActivePerks[i].Name));
                        if (perk)
                        {
                            perk.GetComponent<PerkUIHandler>()?.SetExpiration(gunItem.ActivePerks[i].expirationDate);
                            atLeast2PerkActive = true;
                        }
                    }
                }
            }

            // Only slots left without an active perk get the placeholder. Without the flag, slots
            // keep their previous children.
            if (addEmptyPerkSlots)
            {
                if (!atLeastOnePerkActive) AddEmptyPerkSlot(perkPos1.gameObject);
                if (!atLeast2PerkActive) AddEmptyPerkSlot(perkPos2.gameObject);
            }
        }
        
        /// <summary>
        /// Clears the holder and adds the "emptySlot" perk button as a placeholder.
        /// </summary>
        private void AddEmptyPerkSlot(GameObject holder)
        {
            holder.DestroyAllChilds();
            UIHelper.AddChild(holder, GameButtonPrefabs.PerkIdToButton("emptySlot"));
        }

        /// <summary>
        /// Gives every perk handler under this button the same fixed offset for its inventory
        /// expiration display.
        /// </summary>
        public void ShowAsInventoryPreview()
        {
            var perks = GetComponentsInChildren<PerkUIHandler>();
            if (perks != null)
                foreach (var perk in perks)
                    perk.ShowInventoryExpiration(new Vector3(-180, -100, 0));
        }

        /// <summary>
        /// Copies the weapon icon's colour onto the background image of the last applied rank.
        /// Nothing happens when weaponSprite is unassigned.
        /// </summary>
        protected void ConfigureButtonBackground()
        {
            if (weaponSprite == null) return;
            var mainUnlockableItemCanCraftCraftableOrUpdatableStatus = UnlockableItemsManager.FrontendStateForUnlockableItemWithId(Id);
            
            var mainIconImage = weaponSprite.GetComponent<Image>();
            var mainBGColorImage = ranksOptions[savedRank].backSpriteObj.GetComponent<Image>();
            if (mainBGColorImage != null)
                mainBGColorImage.color = mainIconImage.color;
        }
    }
}
