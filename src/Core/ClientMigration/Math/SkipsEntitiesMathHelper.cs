/*
 * Turns a skip time or a needed soft amount into a price, using band tables fetched from PlayFab
 * title data under "skipEntitiesData" and cached in a static field. Each lookup takes the first
 * band whose inclusive min..max range holds the input. If none does, it logs an error and prices
 * with the last band, and Last() throws on an empty array.
 */
using System;
using System.Linq;
using SolleTia.BackEnd;
using UnityEngine;

namespace Core.ClientMigration.Math
{
	public static class SkipsEntitiesMathHelper
	{
		private static PlayFabSkipEntitiesData skipEntitiesData;

		private static PlayFabSkipEntitiesData SkipEntitiesData
		{
			get
			{
				// The fetch runs on first use; if it yields null, the next access fetches again.
				if (skipEntitiesData == null)
				{
					skipEntitiesData = PlayFabTitleDataCtrl.GetTitleDataValue<PlayFabSkipEntitiesData>("skipEntitiesData");
				}

				return skipEntitiesData;
			}
		}

		public static int CalculateCost(int time)
		{
			var data = SkipEntitiesData;
			foreach (var info in data.skipTimesCosts)
			{
				if (info.minTime <= time && info.maxTime >= time)
				{
					return info.CalculatePrice(time);
				}
			}

			Debug.LogError($"Can't find interval for time = {time}, use last");

			return data.skipTimesCosts.Last().CalculatePrice(time);
		}

		public static int CalculateHardPriceOfSoft(int necessarySoft)
		{
			var data = SkipEntitiesData;
			foreach (var info in data.softToHardCosts)
			{
				if (info.minSoft <= necessarySoft && info.maxSoft >= necessarySoft)
				{
					return info.CalculateHardPrice(necessarySoft);
				}
			}

			Debug.LogError($"Can't find interval for soft = {necessarySoft}, use last");

			return data.softToHardCosts.Last().CalculateHardPrice(necessarySoft);
		}
	}
}
