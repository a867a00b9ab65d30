/*
 * Drives the statistics screen: the player's rank, match totals and season info, plus a global
 * leaderboard tab and a friends leaderboard tab. Each tab fires three PlayFab requests at once:
 * the player's own entry, the players around them, and the top list. Each callback stores its
 * result in a static cache and calls the tab's update method, which draws only once all three
 * parts are present. The caches and fetch times are static, so they survive closing the panel and
 * are shared by every instance until logout clears them. A new fetch is skipped while the last one
 * is still recent.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.ResultScreen;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class StatisticsPanel : MonoBehaviour
    {
        private readonly int ANIMATOR_GLOBAL_TAB_TRIGGER_HASH = Animator.StringToHash("GlobalTab");
        [SerializeField]
        private RankGetter rankGetter;
        public Text seasonTitleLabel;
        public Text seasonPeriodLabel;
        public Text seasonMaxrankLabel;

        [SerializeField] protected Text matchCountLabel;
        [SerializeField] protected Text matchWinsLabel;
        [SerializeField] protected Text matchWinRatioLabel;

        [SerializeField] protected Text rankNumberLabel;
        [SerializeField] protected Text rankLabel;


        [SerializeField] protected Animator animator;
        public GameObject seasonRewardWindow;
        public GameObject rankRatingEntryPrefab;
        public GameObject ratingTableGrid;
        public GameObject friendsRatingTableGrid;
        public GameObject waitingTableSprite;
        public GameObject waitingFriendsTableSprite;
        public GameObject globalTable;
        public GameObject friendsTable;
        /// <summary>
        /// countPlayersInTable caps both the rows drawn and the size of each request.
        /// countPlayersInTop is the number of top rows that lead the table when the player is not
        /// in the top list.
        /// </summary>
        public int countPlayersInTable = 8;
        public int countPlayersInTop = 3;
        /// <summary>
        /// Seconds before cached tables are fetched again; OnRatingTable shortens this when nothing
        /// is cached.
        /// </summary>
        public float updateTableDelay = 60;

        [SerializeField] protected Image backGreen;
        [SerializeField] protected Image backRed;

        /// <summary>
        /// float.MinValue marks a table as never fetched or failed, so the elapsed-time check
        /// always forces a fetch.
        /// </summary>
        protected static float _lastUpdateTableTime = float.MinValue;
        protected static float _lastUpdateFriendTableTime = float.MinValue;

        /// <summary>
        /// Caches of the last responses; null means that part has not arrived yet for the current
        /// fetch.
        /// </summary>
        protected static PlayerLeaderboardEntry _savedSelfLeaderboard;
        protected static List<PlayerLeaderboardEntry> _savedLeaderboard;
        protected static List<PlayerLeaderboardEntry> _savedTopLeaderboard;

        protected static PlayerLeaderboardEntry _savedFriendsSelfLeaderboard;
        protected static List<PlayerLeaderboardEntry> _savedFriendsLeaderboard;
        protected static List<PlayerLeaderboardEntry> _savedFriendsTopLeaderboard;

        protected bool _waitingGlobalTableCallbak = false;
        protected bool _waitingFriendsTableCallbak = false;

        public void ShowPanel()
        {
            WindowManager.FakePushPanel(PanelType.StatisticsPanel);
            gameObject.SetActive(true);
        }

        private void Awake()
        {
            // The handler is added here and removed in OnDestroy, so it stays subscribed while the
            // panel is hidden.
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            seasonRewardWindow.SetActive(false);
        }

        private void OnDestroy()
        {
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
        }

        /// <summary>
        /// All cached leaderboard data and fetch timestamps are cleared on logout so the next
        /// account fetches its own tables.
        /// </summary>
        private void OnLogOut()
        {
            _savedLeaderboard = null;
            _savedTopLeaderboard = null;
            _savedSelfLeaderboard = null;
            _savedFriendsSelfLeaderboard = null;
            _savedFriendsLeaderboard = null;
            _savedFriendsTopLeaderboard = null;
            _lastUpdateTableTime = float.MinValue;
            _lastUpdateFriendTableTime = float.MinValue;
        }

        public void OnBack()
        {
            WindowManager.FakePopPanel(PanelType.StatisticsPanel);
            gameObject.SetActive(false);
        }

        void OnEnable()
        {
            // Opening always lands on the global tab. OnDisable undoes the panel registration and
            // the workshop flag set here.
            UIPanelsHandler.RegisterPanel(HandledPanel.Statistic, true);
            MatchGamePanel.NotWorkshopObjectsEnabled = false;
            rankGetter.CreatedObject.Show(true);

            int tier = UIRankTools.RankFromFullRankValue(PlayFabUserInfoCtrl.rank);
            rankNumberLabel.text = UIRankTools.RankToString(PlayFabUserInfoCtrl.rank);
            rankLabel.text = UIRankTools.RankFullStringRepresentation(tier, false);

            UpdateStatistics();
            OnRatingTable();
            UpdateSeasonInfo();
        }

        protected void OnDisable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Statistic, false);
            MatchGamePanel.NotWorkshopObjectsEnabled = true;
        }

        private void UpdateStatistics()
        {
            int matchCount = PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT);
            int matchWins = PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_WINS);

            // Zero matches gives 0 instead of dividing by zero. For example, 2 wins out of 3 gives
            // 66.666..., shown as "66.667%".
            float matchWinValue = matchCount == 0 ? 0 : (matchWins * 100.0f) / matchCount;

            matchCountLabel.text = matchCount.ToString();
            matchWinsLabel.text = matchWins.ToString();
            // Zero is written out explicitly because the "##.###" format turns 0 into an empty
            // string.
            matchWinRatioLabel.text = matchWinValue == 0 ? "0%" : matchWinValue.ToString("##.###") + "%";
        }

        private void UpdateSeasonInfo()
        {
            // A negative max rank means it is not loaded yet, so user info is requested and the
            // label is set in the callback.
            if (PlayFabSeasonCtrl.SeasonMaxRankAchieved < 0)
            {
                PlayFabUserInfoCtrl.UpdateUserInfo((result) =>
                {
                    seasonMaxrankLabel.text = UIRankTools.RankToString(PlayFabSeasonCtrl.SeasonMaxRankAchieved, true);
                }, false);
            }
            else
            {
                seasonMaxrankLabel.text = UIRankTools.RankToString(PlayFabSeasonCtrl.SeasonMaxRankAchieved, true);
            }

            System.DateTime startDate = PlayFabSeasonCtrl.CurrentSeasonStartDate();
            System.DateTime endDate = PlayFabSeasonCtrl.CurrentSeasonEndDate();
            // MinValue for either date means the season period is unknown, so its label is hidden.
            if (startDate != System.DateTime.MinValue && endDate != System.DateTime.MinValue)
            {
                seasonPeriodLabel.gameObject.SetActive(true);
                // Month names follow the locale from the player's settings, not the system
                // culture.
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(SettingsCtrl.GetLocaleNameFromCurrentSettings());
                string prettyPeriodString = startDate.ToString("MMM dd", culture) + " - " + endDate.ToString("MMM dd", culture);
                seasonPeriodLabel.text = prettyPeriodString;
            }
            else
            {
                seasonPeriodLabel.gameObject.SetActive(false);
            }

            // -1 means no season id is known, so the title is hidden.
            if (PlayFabSeasonCtrl.LastPlayerSeasonId != -1)
            {
                seasonTitleLabel.gameObject.SetActive(true);
                seasonTitleLabel.text = string.Format(Localization.Get("statistics_screen_season_title_label"), PlayFabSeasonCtrl.LastPlayerSeasonId);
            }
            else
            {
                seasonTitleLabel.gameObject.SetActive(false);
            }
        }

        public void OnRatingTable()
        {
            globalTable.SetActive(true);
            backGreen.enabled = true;
            backRed.enabled = false;
            friendsTable.SetActive(false);
            animator.SetBool(ANIMATOR_GLOBAL_TAB_TRIGGER_HASH, true);

            bool noSavedValue = _savedLeaderboard == null && _savedTopLeaderboard == null && _savedSelfLeaderboard == null;
            // With data cached, the refetch interval is updateTableDelay; with nothing cached it
            // drops to a third, about 19.8 s at 60. Example: last fetch at 100 s and now 130 s, so
            // cached data is redrawn but an empty cache is fetched again.
            if (Time.unscaledTime - _lastUpdateTableTime < (noSavedValue ? 0.33f : 1) * updateTableDelay)
            {
                UpdateGlobalTable();
                return;
            }
            // Old rows are removed, and the waiting sprite stays up until all three responses
            // arrive.
            ratingTableGrid.DestroyAllChilds();
            waitingTableSprite.SetActive(true);

            // Clearing the caches keeps UpdateGlobalTable from drawing a mix of old and new
            // responses.
            _savedSelfLeaderboard = null;
            _savedLeaderboard = null;
            _savedTopLeaderboard = null;

            // The three requests run in parallel and may complete in any order. The timestamp is
            // set when the requests are sent, not when they succeed.
            PlayFabUserInfoCtrl.GetLeaderboardAroundPlayer("MMRstat", 1, OnUpdateSelfStatistic, null);
            PlayFabUserInfoCtrl.GetLeaderboardAroundPlayer("MMRstat", countPlayersInTable, OnUpdateAroundStatistic, null);
            PlayFabUserInfoCtrl.GetLeaderboardPosition("MMRstat", 0, countPlayersInTable, OnUpdateRankTopStatistic);
            _lastUpdateTableTime = Time.unscaledTime;
        }

        /// <summary>
        /// Mirrors OnRatingTable for the friends tab, using the friends caches, timestamp and grid.
        /// </summary>
        public void OnFriendTable()
        {
            globalTable.SetActive(false);
            backGreen.enabled = false;
            backRed.enabled = true;
            animator.SetBool(ANIMATOR_GLOBAL_TAB_TRIGGER_HASH, false);

            friendsTable.SetActive(true);

            bool noSavedValue = _savedFriendsLeaderboard == null && _savedFriendsTopLeaderboard == null && _savedFriendsSelfLeaderboard == null;
            if (Time.unscaledTime - _lastUpdateFriendTableTime < (noSavedValue ? 0.33f : 1) * updateTableDelay)
            {
                UpdateFriendsTable();
                return;
            }
            friendsRatingTableGrid.DestroyAllChilds();
            waitingFriendsTableSprite.SetActive(true);

            _savedFriendsSelfLeaderboard = null;
            _savedFriendsLeaderboard = null;
            _savedFriendsTopLeaderboard = null;

            PlayFabUserInfoCtrl.GetFriendLeaderboardAroundPlayer("MMRstat", 1, OnUpdateFriendsSelfStatistic, null);
            PlayFabUserInfoCtrl.GetFriendLeaderboardAroundPlayer("MMRstat", countPlayersInTable, OnUpdateFriendsAroundStatistic, null);
            PlayFabUserInfoCtrl.GetFriendLeaderboard("MMRstat", 0, countPlayersInTable, OnUpdateFriendsRankTopStatistic);
            _lastUpdateFriendTableTime = Time.unscaledTime;
        }

        protected void OnUpdateSelfStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            Debug.Log("OnUpdateSelfStatistic: " + result);
            // A failed or empty response resets the timestamp, so the next opening of the tab
            // fetches again. Parts already cached are left as they are.
            if (!result || leaderboard.Count <= 0)
            {
                _lastUpdateTableTime = float.MinValue;
                return;
            }
            // The first entry of the one-player request is kept as the player's own entry. Its
            // Position is the reference for the corrector in FillLeaderBoardGrid.
            _savedSelfLeaderboard = leaderboard[0];
            UpdateGlobalTable();
        }

        protected void OnUpdateAroundStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            Debug.Log("OnUpdateAroundStatistic: " + result);
            if (!result)
            {
                _lastUpdateTableTime = float.MinValue;
                return;
            }
            _savedLeaderboard = leaderboard;
            UpdateGlobalTable();
        }

        protected void OnUpdateRankTopStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            Debug.Log("OnUpdateRankTopStatistic: " + result);
            if (!result)
            {
                _lastUpdateTableTime = float.MinValue;
                return;
            }
            _savedTopLeaderboard = leaderboard;
            UpdateGlobalTable();
        }

        protected void OnUpdateFriendsSelfStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            Debug.Log("OnUpdateFriendsSelfStatistic: " + result);
            // Same handling as OnUpdateSelfStatistic, but for the friends tab's timestamp and
            // cache.
            if (!result || leaderboard.Count <= 0)
            {
                _lastUpdateFriendTableTime = float.MinValue;
                return;
            }
            _savedFriendsSelfLeaderboard = leaderboard[0];
            UpdateFriendsTable();
        }

        protected void OnUpdateFriendsAroundStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            Debug.Log("OnUpdateFriendsAroundStatistic: " + result);
            if (!result)
            {
                _lastUpdateFriendTableTime = float.MinValue;
                return;
            }
            _savedFriendsLeaderboard = leaderboard;
            UpdateFriendsTable();
        }

        protected void OnUpdateFriendsRankTopStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            Debug.Log("OnUpdateFriendsRankTopStatistic: " + result);
            if (!result)
            {
                _lastUpdateFriendTableTime = float.MinValue;
                return;
            }
            _savedFriendsTopLeaderboard = leaderboard;
            UpdateFriendsTable();
        }

        protected void UpdateGlobalTable()
        {
            // Returns until all three caches are filled, so only the last response to arrive draws
            // the table.
            if (_savedLeaderboard == null || _savedTopLeaderboard == null || _savedSelfLeaderboard == null)
            {
                return;
            }
            waitingTableSprite.SetActive(false);
            FillLeaderBoardGrid(ratingTableGrid, _savedTopLeaderboard, _savedLeaderboard, _savedSelfLeaderboard);
        }

        protected void UpdateFriendsTable()
        {
            if (_savedFriendsLeaderboard == null || _savedFriendsTopLeaderboard == null || _savedFriendsSelfLeaderboard == null)
            {
                return;
            }
            waitingFriendsTableSprite.SetActive(false);
            FillLeaderBoardGrid(friendsRatingTableGrid, _savedFriendsTopLeaderboard, _savedFriendsLeaderboard, _savedFriendsSelfLeaderboard);
        }

        /// <summary>
        /// Builds the rows for one tab. If the player is in topList, that whole list is drawn.
        /// Otherwise up to countPlayersInTop top entries come first, then the player, then
        /// neighbours from localList taken alternately above and below until the table holds
        /// countPlayersInTable rows or localList runs out. The player must be in localList, because
        /// selfLocalIndex indexes it directly.
        /// </summary>
        protected void FillLeaderBoardGrid(GameObject grid, List<PlayerLeaderboardEntry> topList, List<PlayerLeaderboardEntry> localList, PlayerLeaderboardEntry self)
        {
            // Responses may arrive after the panel has closed. Drawing is skipped then, and the
            // cached data is drawn if the tab is reopened within the delay.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            grid.DestroyAllChilds();

            List<PlayerLeaderboardEntry> entryList;
            int selfLocalIndex = IndexOfLocalPlayer(localList);
            if (IndexOfLocalPlayer(topList) >= 0)
            {
                entryList = topList;
            }
            else
            {
                entryList = new List<PlayerLeaderboardEntry>();
                for (int i = 0; i < countPlayersInTop && i < topList.Count; ++i)
                {
                    entryList.Add(topList[i]);
                }

                entryList.Add(localList[selfLocalIndex]);

                // Example with 3 top rows, 8 table rows and the player at index 4 of localList:
                // after top rows 0 to 2 and the player, indexes 3, 5, 2 and 6 are added, making 8
                // rows. Build order does not matter, because the grid is sorted at the end.
                int beforeIndex = selfLocalIndex - 1;
                int afterIndex = selfLocalIndex + 1;

                for (int i = 0; i < countPlayersInTable; ++i)
                {
                    // Stops once both sides of localList are used up or the table is full. The
                    // same check runs again between the two sides, so a full table never gets one
                    // extra row.
                    if (beforeIndex < 0 && afterIndex >= localList.Count || entryList.Count >= countPlayersInTable)
                    {
                        break;
                    }

                    if (beforeIndex >= 0)
                    {
                        entryList.Add(localList[beforeIndex]);
                    }
                    --beforeIndex;

                    if (beforeIndex < 0 && afterIndex >= localList.Count || entryList.Count >= countPlayersInTable)
                    {
                        break;
                    }

                    if (afterIndex < localList.Count)
                    {
                        entryList.Add(localList[afterIndex]);
                    }
                    ++afterIndex;
                }
            }

            // The self request's Position is taken as exact, and every around-list row is shifted
            // by the difference. For example, self Position 41 against Position 40 for the player
            // in the around list gives +1 on each around-list row. Rows that Contains does not
            // find in localList keep their own Position.
            int corrector = self.Position - localList[selfLocalIndex].Position;
            foreach (PlayerLeaderboardEntry entry in entryList)
            {
                GameObject newObject = UIHelper.AddChild(grid.gameObject, rankRatingEntryPrefab);
                newObject.GetComponent<RankRatingEntryUIHandler>().Load(entry, -1, localList.Contains(entry) ? corrector : 0);
            }

            // Rows are added in build order and then reordered by SortChilds; each row's name
            // starts with its padded position from Load.
            grid.SortChilds();
        }

        /// <summary>
        /// Returns the index of the signed-in player, matched by PlayFabId, or -1 when absent; an
        /// empty list also gives -1.
        /// </summary>
        protected int IndexOfLocalPlayer(List<PlayerLeaderboardEntry> array)
        {
            for (int i = 0; i < array.Count; ++i)
            {
                if (array[i].PlayFabId == PlayFabCtrl.PlayFabId)
                {
                    return i;
                }
            }
            return -1;
        }

        public void OnPressSeasonReward()
        {
            seasonRewardWindow.SetActive(true);
        }
    }
}
