using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Abilities;
using Core.GameLogic.Perks;
using Models;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Weapons
{
    /// <summary>
    /// Button of one weapon: its icon from the unlockable base, the perks installed on it and a
    /// background for its star rank.
    /// </summary>
    public class UIWeaponButton : UIUnlockableButton
    {
        [SerializeField] private Transform[] perkHolders;
        [SerializeField] private Image[] perkIconPrefabs;
        [SerializeField] private GameObject[] rankBackgrounds;

        public InGameGunModel Gun { get; private set; }

        public void Initialize(InGameGunModel gun, bool needShowPerk, bool isInteractable)
        {
            Gun = gun;
            var gunId = gun.GunConfig?.PlayFabId;
            Initialize(gunId);
            ShowPerks(needShowPerk, gun.Perks, gunId);
            IsInteractable = isInteractable;
        }

        /// <summary>
        /// Fills one holder per perk, in order, with the perk icon whose prefab name is the perk's
        /// name; perks beyond the holders are not shown. Hiding only hides the holders.
        /// </summary>
        public void ShowPerks(bool show, List<BaseGunPerkConfig> perks, string gunId)
        {
            for (var i = 0; i < perkHolders.Length; i++)
            {
                var holder = perkHolders[i];
                for (var child = holder.childCount - 1; child >= 0; child--)
                {
                    Destroy(holder.GetChild(child).gameObject);
                }

                var perk = perks != null && i < perks.Count ? perks[i] : null;
                holder.gameObject.SetActive(show && perk != null);
                if (!show || perk == null)
                {
                    continue;
                }

                var iconPrefab = perkIconPrefabs.FirstOrDefault(prefab => prefab != null && prefab.name == perk.name);
                if (iconPrefab == null)
                {
                    Core.Debug.LogErrorUI("Can't find perk icon " + perk.name + " for weapon " + gunId);
                    continue;
                }

                Instantiate(iconPrefab, holder, false);
            }
        }

        /// <summary>
        /// Shows the background of the star level; levels past the last background use the last.
        /// </summary>
        public void EnableRankBackground(int starLevel)
        {
            var index = Mathf.Clamp(starLevel, 0, rankBackgrounds.Length - 1);
            for (var i = 0; i < rankBackgrounds.Length; i++)
            {
                rankBackgrounds[i].SetActive(i == index);
            }
        }
    }
}
