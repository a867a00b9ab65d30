/*
 * Loads PlayFab title news and tracks which items the player has read on this device.
 * UpdateTitleNews fetches up to 20 items once per session. Read state lives in twenty PlayerPrefs
 * slots, "RNews-0" to "RNews-19"; UpdateReadedNews loads them and SetNewsAsReaded rewrites them
 * newest-first. News whose title is TourneyNotification is left out of read tracking. The streamer
 * list and the tournament are parsed separately from JSON title-data keys, using the entry whose
 * "bundlId" matches Application.identifier.
 */
namespace SolleTia.BackEnd
{
	using global::PlayFab;
	using global::PlayFab.ClientModels;
	using global::PlayFab.Json;
	using global::System;
	using global::System.Collections.Generic;
	using UnityEngine;

    public class PlayFabTitleNewsCtrl : MonoBehaviour
	{
		public const string TAG_TOURNAMENT = "TourneyNotification";
		public const string TAG_STREAM_NOTIFICATIONS = "StreamNotifications";

		/// <summary>
		/// Replaced as a whole on each successful fetch. It starts empty, so HasUnreadedNews
		/// returns false before the first fetch.
		/// </summary>
		public static List<TitleNewsItem> titleNews = new List<TitleNewsItem>();

		/// <summary>
		/// Set only on success, so a call after a failed request retries. Once it is set, later
		/// calls do nothing and never invoke their callbacks.
		/// </summary>
		static bool isNewsUpdated = false;

		public static Action onNewsUpdated;

		public static Tournament tournament = null;

		/// <summary>
		/// Mirrors the PlayerPrefs slots. Unset slots load as empty strings, so the list holds 20
		/// entries after UpdateReadedNews.
		/// </summary>
		protected static List<string> readedNews = new List<string>();

		public static List<Streamer> streamers = new List<Streamer>();

		public class Streamer
		{
			public string name;

			public string url;

			public DateTime endDate;
		}

		public class Tournament
		{
			public DateTime startingDate;

			public DateTime endDate;

			public string mutchTitle;

			public string title;

			public string description;

			public string aboutUrl;

			public List<Streamer> streamers = new List<Streamer>();
		}

		public static void UpdateTitleNews(Action<bool> callBack = null)
		{
			if (!isNewsUpdated)
			{
				GetTitleNewsRequest request = new GetTitleNewsRequest();
				// Uses the same limit as the twenty read-state slots.
				request.Count = 20;
				Action<GetTitleNewsResult> successCallback = (GetTitleNewsResult result) =>
				{
					isNewsUpdated = true;
					titleNews = result.News;

					if (callBack != null)
					{
						callBack.Invoke(true);
					}

					onNewsUpdated?.Invoke();
				};

				Action<PlayFabError> failCallback = (PlayFabError error) =>
				{
					PlayFabErrorCtrl.onError(error);
					if (callBack != null)
					{
						callBack.Invoke(false);
					}
				};

				PlayFabClientAPI.GetTitleNews(request, successCallback, failCallback);
			}
		}

		/// <summary>
		/// Subscribing here and unsubscribing in OnDestroy stops the static event from holding a
		/// destroyed component.
		/// </summary>
		void Start()
        {
            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated += OnTitleDataKeysUpdated;
        }

        void OnTitleDataKeysUpdated(Dictionary<string, string> dictionary)
        {
        }

        private void OnDestroy()
        {
            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated -= OnTitleDataKeysUpdated;
        }

        /// <summary>
        /// Reloads the read ids from PlayerPrefs on every call, so marks saved elsewhere are seen.
        /// Returns true as soon as one non-tournament item's id is missing from them.
        /// </summary>
        public static bool HasUnreadedNews()
		{
			UpdateReadedNews();

			foreach (TitleNewsItem currentItem in titleNews)
			{
				if (currentItem.Title != TAG_TOURNAMENT)
				{
					if (!readedNews.Contains(currentItem.NewsId)) // Если в массиве прочтенных новостей не лежит ID прочитанной новости
					{
						return true;
					}
				}
			}

			return false;
		}

		protected static void UpdateReadedNews() // Заполняем массив прочтенных новостей из PlayerPrefs
		{
			readedNews.Clear();
			for (int i = 0; i < 20; i++)
			{
				readedNews.Add(PlayerPrefs.GetString("RNews-" + i, ""));
			}
		}

		/// <summary>
		/// The current non-tournament ids are prepended and the list is cut back to 20, so the
		/// oldest marks drop off. Example: 3 news ids plus 20 stored entries gives 23, and the last
		/// 3 stored ids are removed. An id that is already stored can appear twice.
		/// </summary>
		public static void SetNewsAsReaded()
		{
			UpdateReadedNews();
			List<string> tempList = new List<string>();
			for (int i = 0; i < titleNews.Count; i++)
			{
				if (titleNews[i].Title != TAG_TOURNAMENT)
				{
					tempList.Add(titleNews[i].NewsId);
				}
			}

			readedNews.InsertRange(0, tempList);

			if (readedNews.Count > 20)
			{
				readedNews.RemoveRange(20, readedNews.Count - 20);
			}

			SaveReadedNews();
		}

		protected static void SaveReadedNews()
		{
			// Assumes readedNews has at least 20 entries, which holds after UpdateReadedNews has
			// run.
			for (int i = 0; i < 20; i++)
			{
				PlayerPrefs.SetString("RNews-" + i, readedNews[i]);
			}
			PlayerPrefs.Save();
		}

		/// <summary>
		/// True when any non-null streamer's end is still after server time. An end equal to server
		/// time does not count.
		/// </summary>
		public static bool HasSomeValidStream()
        {
			if (streamers == null || streamers.Count <= 0)
			{
				return false;
			}

			foreach (Streamer current in streamers)
            {
				if (current != null)
				{
					double deltaSeconds = (current.endDate - PlayFabCtrl.ServerTime).TotalSeconds;
					if (deltaSeconds > 0)
					{
						return true;
					}
				}
			}

			return false;
        }

		/// <summary>
		/// Rebuilds streamers from the StreamNotifications key, a JSON array of per-bundle objects.
		/// The first object matching this app's identifier that has a streamers array fills the
		/// list and stops the scan. On an exception the error is logged and any streamers added
		/// before it stay in the list.
		/// </summary>
		protected static void ParceStreamers()
		{
			try
			{
                streamers.Clear();
                string stringData = PlayFabTitleDataCtrl.GetTitleDataValue(TAG_STREAM_NOTIFICATIONS);

                List<object> objects = JsonWrapper.DeserializeObject<List<object>>(stringData);
                foreach (object currentObject in objects)
                {
                    JsonObject jsonObject = currentObject as JsonObject;
                    if (jsonObject.ContainsKey("bundlId"))//проверяем что нужная запись про наша платформа
                    {
						string bundleId = jsonObject["bundlId"] as string;
						if (bundleId == Application.identifier)
						{
							if (jsonObject.ContainsKey("streamers"))
							{
								JsonArray jsonStremaersArray = jsonObject["streamers"] as JsonArray;

								if (jsonStremaersArray != null)
								{
									foreach (object streamerObject in jsonStremaersArray)
									{
										Streamer currentStreamer = new Streamer();
										JsonObject streamerJsonObject = streamerObject as JsonObject;

										long endTime;
										// If the parse fails, TryParse sets endTime to 0, and that
										// value is still converted and stored.
										long.TryParse(streamerJsonObject["end"] as string, out endTime);

										currentStreamer.endDate = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(endTime);

										currentStreamer.name = streamerJsonObject["name"] as string;
										currentStreamer.url = streamerJsonObject["url"] as string;

										streamers.Add(currentStreamer);
									}
									break;
								}
							}
						}
                    }
                }
            }
            catch (Exception exception)
            {
                Debug.LogError("ParceStreamers: " + exception);
            }
		}

		/// <summary>
		/// Rebuilds tournament from the TourneyNotification key. A matching entry without a
		/// streamers array does not stop the scan, so a later matching entry replaces it. Because
		/// tournament is assigned only at the end, it stays null if nothing matches or an exception
		/// is thrown.
		/// </summary>
		protected static void ParceTournamentNews()
		{
			try
			{
				tournament = null;

				string stringData = PlayFabTitleDataCtrl.GetTitleDataValue(TAG_TOURNAMENT);

				Tournament yeah = null;

				List<object> objects = JsonWrapper.DeserializeObject<List<object>>(stringData);
				foreach (object currentObject in objects)
				{
					JsonObject jsonObject = currentObject as JsonObject;
					if (jsonObject.ContainsKey("bundlId"))//проверяем что нужная запись про наша платформа
					{
						string bundleId = jsonObject["bundlId"] as string;

						if (bundleId == Application.identifier)
						{
							yeah = new Tournament();

							long startTime;
							long.TryParse(jsonObject["start"] as string, out startTime);

							long endTime;
							long.TryParse(jsonObject["end"] as string, out endTime);

							yeah.startingDate = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(startTime);
							yeah.endDate = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(endTime);


							yeah.mutchTitle = jsonObject["mTitle"] as string;
							yeah.title = jsonObject["title"] as string;
							yeah.description = jsonObject["desc"] as string;
							yeah.aboutUrl = jsonObject["aboutUrl"] as string;

							JsonArray jsonStremaersArray = jsonObject["streamers"] as JsonArray;

							if (jsonStremaersArray != null)
							{
								foreach (object streamerObject in jsonStremaersArray)
								{
									Streamer current = new Streamer();
									JsonObject streamerJsonObject = streamerObject as JsonObject;

									// endTime is reused here for each streamer's end, after the
									// tournament dates were already converted.
									long.TryParse(streamerJsonObject["end"] as string, out endTime);
									current.endDate = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(endTime);

									current.name = streamerJsonObject["name"] as string;
									current.url = streamerJsonObject["url"] as string;

									yeah.streamers.Add(current);
								}
								break;
							}
						}
					}
				}

				tournament = yeah;
			}
			catch (Exception exception)
			{
				Debug.LogError("ParceTournamentNews: " + exception);
            }
		}
	}
}
