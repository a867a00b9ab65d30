/*
 * Supplies the item info for each road map level: it gets the gameplay items that
 * UnlockableItemsManager lists under the level minus one and attaches an additional-info key
 * chosen from a serialized list.
 */
using System;
using System.Collections.Generic;
using SolleTia.BackEnd;
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
	[Serializable]
	public class RoadMapUnlockableItemInfo
	{
		public string itemId;
		public string infoId;
		public GameplayItemBackgroundType backgroundType;
		public LevelItemPosition itemPosition;
	}

	[Serializable]
	public class AdditionalLevelInfo
	{
		public string levelInfo;
		public List<string> requiredItemsId = new List<string>();
	}

	public class RoadMapUnlockableItemsDataSource : MonoBehaviour
	{
		[SerializeField]
		protected List<AdditionalLevelInfo> additionalLevelInfo = new List<AdditionalLevelInfo>();

		/// <summary>
		/// Always returns a new object. Level 5 asks UnlockableItemsManager for items at index 4.
		/// </summary>
		public RoadMapLevelUnlockableItemsInfo LevelUnlockableItemsInfo(int level)
		{
			RoadMapLevelUnlockableItemsInfo itemInfo = new RoadMapLevelUnlockableItemsInfo();
			itemInfo.level = level;
			itemInfo.levelUnlockableItems = UnlockableItemsManager.GameplayItems.GetAllGameplayItemsForLevel(level - 1);
			itemInfo.additionalInfoKey = AdditionalInfoForItems(itemInfo.levelUnlockableItems);
			return itemInfo;
		}

		/// <summary>
		/// The first entry, in list order, that has any required id among the items wins. When none
		/// matches it returns an empty string, which ConfigureAdditionalInfoText treats as no text.
		/// </summary>
		private string AdditionalInfoForItems(List<global::UI.UGUI.GameplayItemInfo> items)
		{
			foreach (AdditionalLevelInfo additionalInfo in additionalLevelInfo)
			{
				foreach (string requiredItemId in additionalInfo.requiredItemsId)
				{
					global::UI.UGUI.GameplayItemInfo requiredItem = items.Find(item => item.itemId == requiredItemId);
					if (requiredItem != null)
					{
						return additionalInfo.levelInfo;
					}
				}
			}
			return "";
		}
	}
}
