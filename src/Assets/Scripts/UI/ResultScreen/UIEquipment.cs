/*
 * Fills equipmentParent with buttons for a player's current abilities, towers, reinforcements and
 * guns, all built by the UIButtonFactory singleton. Hide destroys those buttons again. Unique
 * abilities and guns are skipped, and so is the default gun.
 */
using Assets.Scripts.UI.Patterns;
using Assets.Scripts.UI.Towers;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Reinforcements;
using Core.GameLogic.Configs;
using Models;
using UI.UGUI;
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen 
{
	public class UIEquipment : MonoBehaviour 
	{
		[SerializeField]
		RectTransform equipmentParent;

		public void Hide()
		{
			// Destroy is deferred to the end of the frame, so childCount does not shrink during
			// the loop and every child index is visited.
			if (equipmentParent.childCount > 0)
			for (int i = 0; i < equipmentParent.childCount; i++)
			{
				Destroy(equipmentParent.GetChild(i).gameObject);
			}
		}

		public void Initialize(InGameUserModel playerInfo)
		{
			InGameUserEquipmentModel equipment = playerInfo.GetCurrentEquipment();

			UIButtonFactory ff = SingletonGameObject<UIButtonFactory>.Instance;

			foreach (var item in equipment.Abilities)
			{
				if (!UniqueItemsManager.IsUniqueItem (item.PlayFabId))
				{
					var e = ff.GetAbilityButton(item.PlayFabId);
					e.transform.SetParent(equipmentParent, false);
				}
			}

			foreach(var item in equipment.Towers)
			{
				var e = ff.GetTowerButton(item.PlayFabId);
				e.transform.SetParent(equipmentParent, false);
				// Tower and reinforcement buttons get DisableElements; ability buttons do not.
				e.DisableElements();
			}

			foreach(var item in equipment.Reinforcements)
			{
				var e = ff.GetReinforcementButton(item.PlayFabId);
				e.transform.SetParent(equipmentParent, false);
				e.DisableElements();
			}

			var guns = equipment.Guns;
			for (int i = 0; i < guns.Length; i++)
			{
                if (guns[i].GunConfig?.PlayFabId == GunManager.DEFAULT_GUN_ID)
                    continue;
                if (UniqueItemsManager.IsUniqueItem(guns[i].GunConfig?.PlayFabId))
                    continue;

                var e = ff.GetWeaponButton(guns[i].GunConfig?.PlayFabId);
                e.ShowPerks(true, guns[i].Perks, guns[i].GunConfig?.PlayFabId);

                int starLevel = 0;

                // The upgrade key is the GunConfig's string form plus "_upgrade". If the key is
                // present, the stored value plus 2 sets the stars; otherwise the stars come from
                // the gun itself.
                if (playerInfo.UserUpgrades?.Weapons != null 
                    && playerInfo.UserUpgrades.Weapons.ContainsKey($"{guns[i].GunConfig}_upgrade"))
                {
                    starLevel = GunVisualCtrl.CalculateStarsLevel(playerInfo.UserUpgrades.Weapons[$"{guns[i].GunConfig}_upgrade"] + 2);
                }
                else
                {
                    starLevel = GunVisualCtrl.CalculateStars(guns[i]);
                }

                e.EnableRankBackground(starLevel);
                e.transform.SetParent(equipmentParent, false);

            }
        }
    }
}
