/*
 * Keeps the unlock entries for each item category, read from UnlockableItemsManager's gameplay
 * items, in a store that survives scene loads. The first read of This creates a GameObject, adds
 * this component, marks it DontDestroyOnLoad and calls Setup to fill the lists. Lookups scan one
 * list for a matching id and return its level. OnDestroy resets the static reference so the next
 * access builds a fresh store.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public class UIButtonsUnlockInformation : MonoBehaviour
    {
        private static UIButtonsUnlockInformation _this;

        /// <summary>
        /// Unity's == on _this also treats a destroyed component as null, so a store destroyed
        /// elsewhere is rebuilt here. It creates GameObjects, so it has to be called on Unity's
        /// main thread.
        /// </summary>
        public static UIButtonsUnlockInformation This
        {
            get
            {
                if (_this == null)
                {
                    var root = new GameObject("UnlockInformation");
                    _this = root.AddComponent<UIButtonsUnlockInformation>();
                    DontDestroyOnLoad(root);
                    _this.Setup();
                }
                return _this;
            }
        }

        private List<UnlockButtonInformation> maps = new List<UnlockButtonInformation>();
        private List<UnlockButtonInformation> abilities = new List<UnlockButtonInformation>();
        /// <summary>
        /// Setup only clears this list and never fills it, so GetUnlockSkillLevel returns 0 unless
        /// other code adds entries through Skills.
        /// </summary>
        private List<UnlockButtonInformation> skills = new List<UnlockButtonInformation>();
        private List<UnlockButtonInformation> weapons = new List<UnlockButtonInformation>();
        private List<UnlockButtonInformation> towers = new List<UnlockButtonInformation>();
        private List<UnlockButtonInformation> reinforcements = new List<UnlockButtonInformation>();

        /// <summary>
        /// The properties return the live lists; UIButtonFactory iterates them directly, and any
        /// change made through them alters the shared store.
        /// </summary>
        public List<UnlockButtonInformation> Maps { get { return maps; } }
        public List<UnlockButtonInformation> Abilities { get { return abilities; } }
        public List<UnlockButtonInformation> Skills { get { return skills; } }
        public List<UnlockButtonInformation> Weapons { get { return weapons; } }
        public List<UnlockButtonInformation> Towers { get { return towers; } }
        public List<UnlockButtonInformation> Reinforcements { get { return reinforcements; } }

        public int GetUnlockMapLevel(string id)
        {
            return GetUnlockLevel(maps, id);
        }

        public int GetUnlockAbilityLevel(string id)
        {
            return GetUnlockLevel(abilities, id);
        }

        public int GetUnlockSkillLevel(string id)
        {
            return GetUnlockLevel(skills, id);
        }

        public int GetUnlockWeaponLevel(string id)
        {
            return GetUnlockLevel(weapons, id);
        }

        public int GetUnlockReinforcementLevel(string id)
        {
            return GetUnlockLevel(reinforcements, id);
        }

        public int GetUnlockTowerLevel(string id)
        {
            return GetUnlockLevel(towers, id);
        }

        /// <summary>
        /// Linear scan in which the first match wins. An unknown id returns 0, the same as an entry
        /// whose level is 0, so the two cases cannot be told apart.
        /// </summary>
        private int GetUnlockLevel(List<UnlockButtonInformation> unlockLevel, string id)
        {
            foreach (var item in unlockLevel)
            {
                if (item.Id == id)
                {
                    return item.Level;
                }
            }
            return 0;
        }

        /// <summary>
        /// Each call clears all six lists and refills five of them from the current gameplay items,
        /// so calling it again rebuilds the data. Each entry is built from the pair's Value; the
        /// key is not used.
        /// </summary>
        public void Setup()
        {
            Maps.Clear();
            Abilities.Clear();
            Weapons.Clear();
            Skills.Clear();
            Reinforcements.Clear();
            Towers.Clear();

            var mapsInfo = UnlockableItemsManager.GameplayItems.GetAllGameplayItemWithType(GameplayItemType.Map);
            foreach (var mapInfo in mapsInfo)
            {
                Maps.Add(new UnlockButtonInformation(mapInfo.Value));
            }

            var abilitiesInfo = UnlockableItemsManager.GameplayItems.GetAllGameplayItemWithType(GameplayItemType.Ability);
            foreach (var abilityInfo in abilitiesInfo)
            {
                Abilities.Add(new UnlockButtonInformation(abilityInfo.Value));
            }

            var weaponsInfo = UnlockableItemsManager.GameplayItems.GetAllGameplayItemWithType(GameplayItemType.Weapon);
            foreach (var wpnInfo in weaponsInfo)
            {
                Weapons.Add(new UnlockButtonInformation(wpnInfo.Value));
            }

            var reinforcementInfo = UnlockableItemsManager.GameplayItems.GetAllGameplayItemWithType(GameplayItemType.Reinforcement);
            foreach (var reinfInfo in reinforcementInfo)
            {
                this.Reinforcements.Add(new UnlockButtonInformation(reinfInfo.Value));
            }

            var towersInfo = UnlockableItemsManager.GameplayItems.GetAllGameplayItemWithType(GameplayItemType.Tower);
            foreach (var towerInfo in towersInfo)
            {
                Towers.Add(new UnlockButtonInformation(towerInfo.Value));
            }
        }

        /// <summary>
        /// Only the registered instance clears the reference, so destroying a stray copy keeps the
        /// live store reachable.
        /// </summary>
        protected void OnDestroy()
        {
            if (_this == this)
            {
                _this = null;
            }
        }
    }
}
