// Stand-in for PlayFab's client SDK (PlayFab.ClientModels): the title data, player data, statistics, leaderboard, news and time models that the game uses.
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    public enum UserDataPermission
    {
        Private,
        Public
    }

    /// <summary>
    /// PlayFab's record also carries LastUpdated and Permission; this stub keeps only Value.
    /// </summary>
    public class UserDataRecord
    {
        public string Value;
    }

    /// <summary>
    /// PlayFab's request also takes a Keys list to fetch only some entries; this stub has no
    /// fields.
    /// </summary>
    public class GetTitleDataRequest : PlayFabRequestCommon
    {
    }

    public class GetTitleDataResult : PlayFabResultCommon
    {
        public Dictionary<string, string> Data;
    }

    public class GetUserDataRequest : PlayFabRequestCommon
    {
        public List<string> Keys;
    }

    public class GetUserDataResult : PlayFabResultCommon
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class UpdateUserDataRequest : PlayFabRequestCommon
    {
        public Dictionary<string, string> Data;
        public UserDataPermission? Permission;
    }

    public class UpdateUserDataResult : PlayFabResultCommon
    {
    }

    public class GetTitleNewsRequest : PlayFabRequestCommon
    {
        public int? Count;
    }

    public class GetTitleNewsResult : PlayFabResultCommon
    {
        public List<TitleNewsItem> News;
    }

    /// <summary>
    /// PlayFab's news item also has a Timestamp; this stub has none.
    /// </summary>
    public class TitleNewsItem
    {
        public string NewsId;
        public string Title;
        public string Body;
    }

    public class GetTimeRequest : PlayFabRequestCommon
    {
    }

    public class GetTimeResult : PlayFabResultCommon
    {
        public DateTime Time;
    }

    /// <summary>
    /// PlayFab's StatisticValue also carries the statistic's Version; this stub omits it.
    /// </summary>
    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    public class GetPlayerStatisticsRequest : PlayFabRequestCommon
    {
        public List<string> StatisticNames;
    }

    public class GetPlayerStatisticsResult : PlayFabResultCommon
    {
        public List<StatisticValue> Statistics;
    }

    public class GetPlayerSegmentsRequest : PlayFabRequestCommon
    {
    }

    public class GetPlayerSegmentsResult : PlayFabResultCommon
    {
        public List<GetSegmentResult> Segments;
    }

    public class GetSegmentResult
    {
        public string Id;
        public string Name;
    }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public string DisplayName;
        public int StatValue;
        public int Position;
    }

    public class GetLeaderboardRequest : PlayFabRequestCommon
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
    }

    public class GetLeaderboardResult : PlayFabResultCommon
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class GetLeaderboardAroundPlayerRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public string StatisticName;
        public int? MaxResultsCount;
    }

    public class GetLeaderboardAroundPlayerResult : PlayFabResultCommon
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class GetFriendLeaderboardRequest : PlayFabRequestCommon
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
    }

    public class GetFriendLeaderboardAroundPlayerRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public string StatisticName;
        public int? MaxResultsCount;
    }

    public class GetFriendLeaderboardAroundPlayerResult : PlayFabResultCommon
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class FriendInfo
    {
        public string FriendPlayFabId;
        public string Username;
        public string TitleDisplayName;
        public List<string> Tags;
    }

    public class GetFriendsListRequest : PlayFabRequestCommon
    {
    }

    public class GetFriendsListResult : PlayFabResultCommon
    {
        public List<FriendInfo> Friends;
    }

    public class GetSharedGroupDataRequest : PlayFabRequestCommon
    {
        public string SharedGroupId;
    }

    public class GetSharedGroupDataResult : PlayFabResultCommon
    {
        public Dictionary<string, SharedGroupDataRecord> Data;
    }

    /// <summary>
    /// PlayFab's record also carries LastUpdated, LastUpdatedBy and Permission; this stub keeps
    /// only Value.
    /// </summary>
    public class SharedGroupDataRecord
    {
        public string Value;
    }

    public class GetPlayerCombinedInfoRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetPlayerProfile;
        public bool GetPlayerStatistics;
        public bool GetTitleData;
        public bool GetUserData;
        public bool GetUserInventory;
        public bool GetUserReadOnlyData;
        public bool GetUserVirtualCurrency;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class PlayerProfileViewConstraints
    {
        public bool ShowLocations;
    }

    public class GetPlayerCombinedInfoResult : PlayFabResultCommon
    {
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public PlayerProfileModel PlayerProfile;
        public List<StatisticValue> PlayerStatistics;
        public Dictionary<string, string> TitleData;
        public Dictionary<string, UserDataRecord> UserData;
        public List<ItemInstance> UserInventory;
        public Dictionary<string, UserDataRecord> UserReadOnlyData;
        public Dictionary<string, int> UserVirtualCurrency;
    }

    /// <summary>
    /// PlayFab's profile has many more fields, such as PlayerId and DisplayName; this stub keeps
    /// only Locations.
    /// </summary>
    public class PlayerProfileModel
    {
        public List<LocationModel> Locations;
    }

    public class LocationModel
    {
        public CountryCode? CountryCode;
        public ContinentCode? ContinentCode;
    }
}
