/*
 * Helpers around PlayFab client data: a build-version check, id arrays from configs, friend
 * display names, random codes and item id lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.GameLogic.Aspects.Configs;
using PlayFab.ClientModels;
using UnityEngine;

namespace UnityHelpers {
	public static class PlayfabExtensions {
		private static System.Random random = new System.Random();

		/// <summary>
		/// Compares the build version with minimalVersion part by part as integers. For example,
		/// "1.4.2" against "1.3.9" returns true at the second part because 4 is greater than 3.
		/// </summary>
		public static bool ValidateGameVersion(this string minimalVersion) {
			var serverVersion = Core.Client.Settings.PlayFabConnectionData.BuildVersion;
			try {
				var serverVersionConverted = serverVersion.Split('.', ',');
				var minimalVersionConverted = minimalVersion.Split('.', ',');
				// Only as many parts as the build version has are compared. With "1.2" against
				// "1.2.5", the loop ends equal and returns true.
				for (var i = 0; i < serverVersionConverted.Length; i++) {
					var serverSubVersion = int.Parse(serverVersionConverted[i]);
					var minimalSubVersion = int.Parse(minimalVersionConverted[i]);
					if (serverSubVersion < minimalSubVersion) {
						return false;
					} else if (serverSubVersion > minimalSubVersion) {
						return true;
					}
				}
				return true;
			} catch (Exception e) {
				Core.Debug.LogError("can't compare versions: " + serverVersion + " " + minimalVersion + " " + e);
			}
			// Reached only after a parse or index error. It falls back to a culture-sensitive
			// string comparison.
			return string.Compare(serverVersion, minimalVersion) >= 0;
		}


		/// <summary>
		/// A null sequence gives an empty array. Null entries are logged and skipped.
		/// </summary>
		public static string[] GetAsPlayFabIdArray(this IEnumerable<IPlayfabIdConfig> configs) {
			if (configs == null) {
				return new string[0];
			}
			var result = new List<string>();
			foreach (var config in configs) {
				if (config == null) {
					Core.Debug.LogError(
						"Null конфиг при генерации перса. Скорее всего в CharacterGenerationConfig слетел один из конфигов!");
					continue;
				}
				result.Add(config.PlayFabId);
			}
			return result.ToArray();
		}

		/// <summary>
		/// Получит ник друга. В приоритете Title ключ.
		/// </summary>
		/// <returns>The friend name.</returns>
		/// <param name="friendInfo">Friend info.</param>
		public static string GetFriendName(this FriendInfo friendInfo) {
			// A non-empty title display name wins. Otherwise Username is returned as is.
			if (!string.IsNullOrEmpty(friendInfo.TitleDisplayName)) {
				return friendInfo.TitleDisplayName;
			}
			return friendInfo.Username;
		}

		public static string GenerateRandomAlphanumericString(int length) {
			// Each of the `length` characters is drawn independently from these 36 characters,
			// using the shared static Random.
			const string valid = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			return new string(Enumerable.Repeat(valid, length)
				.Select(s => s[random.Next(s.Length)]).ToArray());
		}

		public static List<string> ToItemIdList(this List<CatalogItem> items) {
			if (items == null) {
				// A null list gives an empty list.
				return new List<string>(0);
			}
			var result = new List<string>(items.Count);
			foreach (var item in items) {
				result.Add(item.ItemId);
			}
			return result;
		}
	}
}
