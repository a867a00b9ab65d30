/*
 * Instantiates the button prefabs assigned in the inspector and initializes them, either one at a
 * time from an id or a config, or in bulk for one unlock level. GetUnlockedButtons walks the
 * unlock lists held by UIButtonsUnlockInformation and creates one button per entry whose level
 * matches. The buttons are appended as maps, abilities, towers, weapons and reinforcements, and
 * each is marked locked unless isOpened is set. Every getter returns a fresh unparented instance;
 * nothing here parents or destroys the buttons.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Assets.Scripts.UI.Patterns;
using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Reinforcements;
using Assets.Scripts.UI.Towers;
using Assets.Scripts.UI.Weapons;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;

namespace Assets.Scripts.UI.Common
{
    public class UIButtonFactory : SingletonGameObject<UIButtonFactory>
    {
        /// <summary>
        /// Weapon ids in AddWeaponButtons are prefixed with this unless they already contain it
        /// anywhere. Example: "Rifle" becomes "Gun-Rifle", while "Gun-Rifle" and "X-Gun-1" stay
        /// unchanged.
        /// </summary>
        protected static string GUN_ID_PREFIX = "Gun-";

        [SerializeField] private UIUnlockableButton mapPrefab;
        [SerializeField] private UIAbilityButton abilityPrefab;
        [SerializeField] private UIUltimateButton ultimatePrefab;
        [SerializeField] private UIConsumableItemButton consumableItemPrefab;
        [SerializeField] private UIWeaponButton weaponPrefab;
        [SerializeField] private UITowerButton towerPrefab;
        [SerializeField] private UIReinforcementButton reinforcementPrefab;

        /// <summary>
        /// Reads UIButtonsUnlockInformation.This, which creates and fills that store on first
        /// access.
        /// </summary>
        public UIButtonsUnlockInformation UnlockInformation
        {
            get
            {
                return UIButtonsUnlockInformation.This;
            }
        }
        
        /// <summary>
        /// Only entries whose level equals the given level are included, not lower ones, and
        /// isOpened applies to all of them alike. The ultimate and consumable prefabs and the
        /// Skills list play no part here.
        /// </summary>
        public List<UIUnlockableButton> GetUnlockedButtons(int level, bool isOpened)
        {
            var allButtons = new List<UIUnlockableButton>();
            AddButtons(level, isOpened, this.mapPrefab, UnlockInformation.Maps, allButtons);
            AddButtons(level, isOpened, this.abilityPrefab, UnlockInformation.Abilities, allButtons);
            AddButtons(level, isOpened, this.towerPrefab, UnlockInformation.Towers, allButtons);
            AddWeaponButtons(level, isOpened, this.weaponPrefab, UnlockInformation.Weapons, allButtons);
            AddButtons(level, isOpened, this.reinforcementPrefab, UnlockInformation.Reinforcements, allButtons);

            return allButtons;
        }


        /// <summary>
        /// Example: for level 3 an entry with Level 2 is skipped. Initialize runs before
        /// UnlockButtonInformation and IsLocked are assigned.
        /// </summary>
        private void AddButtons(int level, bool isOpened, UIUnlockableButton prefab,
            List<UnlockButtonInformation> unlockButtonInformations, List<UIUnlockableButton> allButtons)
        {
            for (var i = 0; i < unlockButtonInformations.Count; i++)
            {
                var unlockButtonInformation = unlockButtonInformations[i];
                if (unlockButtonInformation.Level != level)
                    continue;
                var uiButton = Instantiate(prefab);
                uiButton.Initialize(unlockButtonInformation.Id);
                uiButton.UnlockButtonInformation = unlockButtonInformation;
                uiButton.IsLocked = !isOpened;
                allButtons.Add(uiButton);
            }
        }

        /// <summary>
        /// Same as AddButtons except for the id passed to Initialize; UnlockButtonInformation still
        /// carries the unprefixed id.
        /// </summary>
        private void AddWeaponButtons(int level, bool isOpened, UIUnlockableButton prefab,
    List<UnlockButtonInformation> unlockButtonInformations, List<UIUnlockableButton> allButtons)
        {
            for (var i = 0; i < unlockButtonInformations.Count; i++)
            {
                var unlockButtonInformation = unlockButtonInformations[i];
                if (unlockButtonInformation.Level != level)
                    continue;
                var uiButton = Instantiate(prefab);
                string id = unlockButtonInformation.Id;
                if (!id.Contains(GUN_ID_PREFIX))
                {
                    id = GUN_ID_PREFIX + id;
                }

                uiButton.Initialize(id);
                uiButton.UnlockButtonInformation = unlockButtonInformation;
                uiButton.IsLocked = !isOpened;
                allButtons.Add(uiButton);
            }
        }

        /// <summary>
        /// The id-based getters pass the string through as given; GetWeaponButton(string) adds no
        /// prefix, so callers supply the full weapon id.
        /// </summary>
        public UIUnlockableButton GetMapButton(string id)
        {
            var uiButton = Instantiate(mapPrefab);
            uiButton.Initialize(id);
            return uiButton;
        }

        public UIAbilityButton GetAbilityButton(string id)
        {
            var uiButton = Instantiate(abilityPrefab);
            uiButton.Initialize(id);
            return uiButton;
        }

        public UIWeaponButton GetWeaponButton(string gunId)
        {
            var uiButton = Instantiate(weaponPrefab);
            uiButton.Initialize(gunId);
            return uiButton;
        }

        public UIReinforcementButton GetReinforcementButton(string reinforcementId)
        {
            var uiButton = Instantiate(reinforcementPrefab);
            uiButton.Initialize(reinforcementId);
            return uiButton;
        }

        public UITowerButton GetTowerButton(string towerType)
        {
            var uiButton = Instantiate(towerPrefab);
            uiButton.Initialize(towerType);
            return uiButton;
        }

        /// <summary>
        /// The config-based overloads hand the skill config and the owning unit to the button's own
        /// Initialize.
        /// </summary>
        public UIUltimateButton GetUltimateButton(SkillConfig skillConfig, IGameObject unitObject)
        {
            var uiButton = Instantiate(ultimatePrefab);
            uiButton.Initialize(skillConfig, unitObject);
            return uiButton;
        }

        public UIConsumableItemButton GetConsumableItemButton(SkillConfig consumableConfig, IGameObject unitObject)
        {
            var uiButton = Instantiate(consumableItemPrefab);
            uiButton.Initialize(consumableConfig, unitObject);
            return uiButton;
        }
        
        public UIAbilityButton GetAbilityButton(SkillConfig skillConfig, IGameObject unitObject)
        {
            var uiButton = Instantiate(abilityPrefab);
            uiButton.Initialize(skillConfig, unitObject);
            return uiButton;
        }
        
        /// <summary>
        /// isInteractable defaults to true; both flags go straight to the button's Initialize.
        /// </summary>
        public UIWeaponButton GetWeaponButton(Models.InGameGunModel gun, bool needShowPerk, bool isInteractable = true)
        {
            var uiButton = Instantiate(weaponPrefab);
            uiButton.Initialize(gun, needShowPerk, isInteractable);
            return uiButton;
        }
        
        public UITowerButton GetTowerButton(GameObjectConfig towerType)
        {
            var uiButton = Instantiate(towerPrefab);
            uiButton.Initialize(towerType);
            return uiButton;
        }
    }
}
