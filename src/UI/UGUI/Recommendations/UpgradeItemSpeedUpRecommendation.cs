/*
 * Recommends speeding up the item upgrade in progress. It fills the details from the gameplay item
 * info and, for unique items, adds the related character id.
 */
using UnityEngine;
using SolleTia.BackEnd;

namespace UI.UGUI.Recommendations 
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "UpgradeItemSpeedUpRecommendation", menuName = "Configs/UI/Recommendations/UpgradeItemSpeedUpRecommendation")]
	public class UpgradeItemSpeedUpRecommendation : RecommendationBase<UpgradeItemSpeedUpRecommendationDetails>
	{
		protected override bool TrySetRecomendationDetails() 
		{
			// A null or empty id means no item is being upgraded. Otherwise the id is fetched
			// again below and used throughout.
			if (string.IsNullOrEmpty(PlayFabUpgradeCharacteristicsCtrl.GetCurrentUpgradableItemId())) 
			{
				return false;
			}

			var targetUpgradableItemId = PlayFabUpgradeCharacteristicsCtrl.GetCurrentUpgradableItemId();
			var targetGameplayItemInfo = UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(targetUpgradableItemId);
			string newCharacterId = null;
			if (UniqueItemsManager.IsUniqueItem(targetUpgradableItemId))
			{
				newCharacterId = UniqueItemsManager.GetCharacterIdByUniqueItem(targetUpgradableItemId);
			}
			var recomendationInfo = string.Format(Localization.Get("upgrade_item_speedup_notification_message"),
				targetGameplayItemInfo.GetItemTitle());

			// Unlike the hero speed-up, the speed-up id here is the item id itself.
			RecommendationDetails = new UpgradeItemSpeedUpRecommendationDetails() 
			{
				TargetItemId = targetUpgradableItemId,
				RecommendationLocalization = recomendationInfo,
				GameplayItemType = targetGameplayItemInfo.itemType,
				NewCharacterId = newCharacterId,
				SpeedUpItemId = targetUpgradableItemId
			};
			return true;
		}
	}
}
