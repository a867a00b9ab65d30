/*
 * Recommends starting an item upgrade only when no item upgrade is underway. It chooses by item
 * type priority first, then at random within the first type that has candidates.
 */
using UnityEngine;
using SolleTia.BackEnd;
using System.Linq;

namespace UI.UGUI.Recommendations {
	[System.Serializable]
	[CreateAssetMenu(fileName = "UpgradeItemRecommendation", menuName = "Configs/UI/Recommendations/UpgradeItemRecommendation")]
	public class UpgradeItemRecommendation : RecommendationBase<UpgradeItemRecommendationDetails> {
		/// <summary>
		/// Types are scanned in this order, and the first type with any minimal-price upgradable
		/// item wins. Reordering the array in the inspector changes which type gets suggested.
		/// </summary>
		[SerializeField]
		private GameplayItemType[] typesByPriority = new GameplayItemType[] {
			GameplayItemType.Weapon,
			GameplayItemType.Ability,
			GameplayItemType.Tower,
			GameplayItemType.Reinforcement
		};
		protected override bool TrySetRecomendationDetails() {
			// A current upgradable item id means an upgrade is already running. The item speed-up
			// recommendation handles that case.
			if (PlayFabUpgradeCharacteristicsCtrl.GetCurrentUpgradableItemId() != null) {
				return false;
			}

			var allUpgradableItems = PlayFabUpgradeCharacteristicsCtrl.GetAllUpgradeItemsWithMinimalPrice();
			foreach (var itemType in typesByPriority) {
				var itemsOfType = allUpgradableItems.Where(item => item.IsCorrectItem(itemType)).ToArray();
				if (itemsOfType.Length > 0) {
					var targetUpgradableItemInfo = itemsOfType[Random.Range(0, itemsOfType.Length)];
					var targetGameplayItemInfo = UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(targetUpgradableItemInfo.ItemId);
					var recomendationInfo = string.Format(Localization.Get("upgrade_item_start_upgrade_notification_message"), targetGameplayItemInfo.GetItemTitle());
					string newCharacterId = null;
					// Unique items also get a character id from UniqueItemsManager. For other
					// items, NewCharacterId stays null.
					if(UniqueItemsManager.IsUniqueItem(targetUpgradableItemInfo.ItemId))
					{
						newCharacterId = UniqueItemsManager.GetCharacterIdByUniqueItem(targetUpgradableItemInfo.ItemId);
					}
					RecommendationDetails = new UpgradeItemRecommendationDetails() {
						TargetItemId = targetUpgradableItemInfo.ItemId,
						RecommendationLocalization = recomendationInfo,
						GameplayItemType = targetGameplayItemInfo.itemType,
						NewCharacterId = newCharacterId
					};
					return true;
				}
			}
			return false;

		}
	}
}
