/*
 * Converts PlayFabGunData to and from a flat string dictionary with keys id, prototype and
 * PerksCount. It also writes pCount and one "perks<i>" key per active perk name. Deserializing
 * reverses this, and on a missing key or bad number it logs the error and returns default.
 */
using System;
using System.Collections.Generic;
using SolleTia.BackEnd.Inventory;
using UnityEngine;

namespace Core.Extensions
{
	public static class PlayFabGunDataExtensions
	{
		/// <summary>
		/// Serialize gun to dictionary for playfab data changes
		/// </summary>
		/// <returns>Dict for playfab data</returns>
		public static Dictionary<string, string> SerializeToDictionary(this PlayFabGunData gun)
		{
			Dictionary<string, string> res = new Dictionary<string, string>();
			res["id"] = gun.InstanceId;
			res["prototype"] = gun.ItemId;
			res["PerksCount"] = gun.PerksCount.ToString();
			if (gun.ActivePerks != null)
			{
				// pCount tells the reader how many perk keys follow; two perks write perks0,
				// perks1 and pCount "2".
				res["pCount"] = gun.ActivePerks.Length.ToString();
				for (int i = 0; i < gun.ActivePerks.Length; i++)
				{
					res["perks" + i] = gun.ActivePerks[i].Name;
				}
			}
			else
			{
				// A null perk array is stored as a count of zero, so it reads back as an empty
				// array.
				res["pCount"] = "0";
			}

			return res;
		}

		public static PlayFabGunData DeserializeFromDictionary(this Dictionary<string, string> data)
		{
			try
			{
				string guid = data["id"];
				string proto = data["prototype"];

				int perksCount = int.Parse(data["PerksCount"]);
				int pCount = int.Parse(data["pCount"]);

				Models.PerkModel[] perks = new Models.PerkModel[pCount];

				for (int i = 0; i < pCount; i++)
				{
					perks[i].Name = data["perks" + i];
				}

				return new PlayFabGunData(guid, proto, perksCount, perks);
			}
			catch (Exception e)
			{
				Debug.LogError("can't load gun! " + e);
			}

			// Reached only after an exception.
			return default;
		}
	}
}
