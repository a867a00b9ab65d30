// Stand-in for PlayFab's client SDK (PlayFab.PlayFabClientAPI): each call answers on a later frame from the in-memory PlayFabBackEnd.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.SharedModels;
using UnityEngine;
using static PlayFab.PlayFabBackEnd;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn()
        {
            return LoggedIn != null;
        }

        #region Sign-in and account

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => LoginWith(LoginKind.AndroidDevice, request.AndroidDeviceId, request.CreateAccount), resultCallback, errorCallback);
        }

        public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => LoginWith(LoginKind.IOSDevice, request.DeviceId, request.CreateAccount), resultCallback, errorCallback);
        }

        public static void LoginWithGoogleAccount(LoginWithGoogleAccountRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => LoginWith(LoginKind.Google, request.ServerAuthCode, request.CreateAccount), resultCallback, errorCallback);
        }

        public static void LoginWithGameCenter(LoginWithGameCenterRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => LoginWith(LoginKind.GameCenter, request.PlayerId, request.CreateAccount), resultCallback, errorCallback);
        }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => LoginWithPassword(p => Same(p.Email, request.Email), request.Email, request.Password), resultCallback, errorCallback);
        }

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => LoginWithPassword(p => Same(p.Username, request.Username), request.Username, request.Password), resultCallback, errorCallback);
        }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                bool both = request.RequireBothUsernameAndEmail == true;
                if (string.IsNullOrEmpty(request.Username) && (both || string.IsNullOrEmpty(request.Email)))
                {
                    throw Fail(PlayFabErrorCode.InvalidParams, "A user name is required", "Username");
                }
                if (string.IsNullOrEmpty(request.Email) && both)
                {
                    throw Fail(PlayFabErrorCode.InvalidParams, "An e-mail address is required", "Email");
                }
                CheckCredentials(null, request.Username, request.Email, request.Password);
                CheckDisplayName(null, request.DisplayName ?? "", true);
                Player player = CreatePlayer();
                player.Username = NullIfEmpty(request.Username);
                player.Email = NullIfEmpty(request.Email);
                player.Password = request.Password;
                player.DisplayName = NullIfEmpty(request.DisplayName);
                LoginResult login = StartSession(player, true);
                return new RegisterPlayFabUserResult { PlayFabId = login.PlayFabId, SessionTicket = login.SessionTicket };
            }, resultCallback, errorCallback);
        }

        public static void AddUsernamePassword(AddUsernamePasswordRequest request, Action<AddUsernamePasswordResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player me = Me();
                if (me.Username != null)
                {
                    throw Fail(PlayFabErrorCode.AccountAlreadyLinked, "This account already has a user name");
                }
                if (string.IsNullOrEmpty(request.Username) || string.IsNullOrEmpty(request.Email))
                {
                    throw Fail(PlayFabErrorCode.InvalidParams, "A user name and an e-mail address are required", string.IsNullOrEmpty(request.Username) ? "Username" : "Email");
                }
                CheckCredentials(me, request.Username, request.Email, request.Password);
                me.Username = request.Username;
                me.Email = request.Email;
                me.Password = request.Password;
                return new AddUsernamePasswordResult();
            }, resultCallback, errorCallback);
        }

        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<SendAccountRecoveryEmailResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player player = Players.Values.FirstOrDefault(p => Same(p.Email, request.Email))
                    ?? throw Fail(PlayFabErrorCode.AccountNotFound, "No account has this e-mail address", "Email");
                RecoveryEmailsSent.Add(player.Email);
                return new SendAccountRecoveryEmailResult();
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player me = Me();
                CheckDisplayName(me, request.DisplayName, false);
                me.DisplayName = request.DisplayName;
                return new UpdateUserTitleDisplayNameResult { DisplayName = me.DisplayName };
            }, resultCallback, errorCallback);
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player me = Me();
                Player player = request.PlayFabId != null ? FindPlayer(request.PlayFabId)
                    : request.TitleDisplayName != null ? Players.Values.FirstOrDefault(p => p.DisplayName == request.TitleDisplayName)
                    : me;
                if (player == null)
                {
                    throw Fail(PlayFabErrorCode.AccountNotFound, "No such account");
                }
                player.Logins.TryGetValue(LoginKind.AndroidDevice, out string android);
                player.Logins.TryGetValue(LoginKind.IOSDevice, out string ios);
                return new GetAccountInfoResult
                {
                    AccountInfo = new UserAccountInfo
                    {
                        PlayFabId = player.PlayFabId,
                        Username = player.Username,
                        Created = player.Created,
                        TitleInfo = new UserTitleInfo { DisplayName = player.DisplayName },
                        AndroidDeviceInfo = android != null ? new UserAndroidDeviceInfo { AndroidDeviceId = android } : null,
                        IosDeviceInfo = ios != null ? new UserIosDeviceInfo { IosDeviceId = ios } : null,
                        CustomIdInfo = player.Logins.ContainsKey(LoginKind.CustomId) ? new UserCustomIdInfo() : null,
                        GoogleInfo = player.Logins.ContainsKey(LoginKind.Google) ? new UserGoogleInfo() : null,
                        GameCenterInfo = player.Logins.ContainsKey(LoginKind.GameCenter) ? new UserGameCenterInfo() : null
                    }
                };
            }, resultCallback, errorCallback);
        }

        public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest request, Action<LinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => Link<LinkAndroidDeviceIDResult>(LoginKind.AndroidDevice, request.AndroidDeviceId, request.ForceLink), resultCallback, errorCallback);
        }

        public static void LinkIOSDeviceID(LinkIOSDeviceIDRequest request, Action<LinkIOSDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => Link<LinkIOSDeviceIDResult>(LoginKind.IOSDevice, request.DeviceId, request.ForceLink), resultCallback, errorCallback);
        }

        public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => Link<LinkCustomIDResult>(LoginKind.CustomId, request.CustomId, request.ForceLink), resultCallback, errorCallback);
        }

        public static void LinkGameCenterAccount(LinkGameCenterAccountRequest request, Action<LinkGameCenterAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => Link<LinkGameCenterAccountResult>(LoginKind.GameCenter, request.GameCenterId, request.ForceLink), resultCallback, errorCallback);
        }

        public static void LinkGoogleAccount(LinkGoogleAccountRequest request, Action<LinkGoogleAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // request.ForceLink is ignored here and false is always passed, so a Google id held by
            // another account always fails; the PlayFab SDK sends ForceLink to the server.
            Answer(() => Link<LinkGoogleAccountResult>(LoginKind.Google, request.ServerAuthCode, false), resultCallback, errorCallback);
        }

        public static void UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest request, Action<UnlinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => Unlink<UnlinkAndroidDeviceIDResult>(LoginKind.AndroidDevice, request.AndroidDeviceId), resultCallback, errorCallback);
        }

        public static void UnlinkIOSDeviceID(UnlinkIOSDeviceIDRequest request, Action<UnlinkIOSDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => Unlink<UnlinkIOSDeviceIDResult>(LoginKind.IOSDevice, request.DeviceId), resultCallback, errorCallback);
        }

        public static void UnlinkGameCenterAccount(UnlinkGameCenterAccountRequest request, Action<UnlinkGameCenterAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => Unlink<UnlinkGameCenterAccountResult>(LoginKind.GameCenter, null), resultCallback, errorCallback);
        }

        public static void UnlinkGoogleAccount(UnlinkGoogleAccountRequest request, Action<UnlinkGoogleAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => Unlink<UnlinkGoogleAccountResult>(LoginKind.Google, null), resultCallback, errorCallback);
        }

        public static void GetPhotonAuthenticationToken(GetPhotonAuthenticationTokenRequest request, Action<GetPhotonAuthenticationTokenResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player me = Me();
                if (string.IsNullOrEmpty(request.PhotonApplicationId))
                {
                    throw Fail(PlayFabErrorCode.InvalidParams, "A Photon application id is required", "PhotonApplicationId");
                }
                return new GetPhotonAuthenticationTokenResult { PhotonCustomAuthenticationToken = PhotonToken(me) };
            }, resultCallback, errorCallback);
        }

        #endregion

        #region Title and player data

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Me();
                return new GetTitleDataResult { Data = TitleData };
            }, resultCallback, errorCallback);
        }

        public static void GetTitleNews(GetTitleNewsRequest request, Action<GetTitleNewsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Me();
                return new GetTitleNewsResult { News = Enumerable.Reverse(News).Take(request.Count ?? 10).ToList() };
            }, resultCallback, errorCallback);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Me();
                return new GetTimeResult { Time = DateTime.UtcNow };
            }, resultCallback, errorCallback);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => new GetUserDataResult { Data = Records(Me().Data, k => request.Keys == null || request.Keys.Contains(k)) }, resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player me = Me();
                foreach (KeyValuePair<string, string> pair in request.Data ?? new Dictionary<string, string>())
                {
                    me.Data[pair.Key] = pair.Value;
                    if (request.Permission == UserDataPermission.Public)
                    {
                        me.PublicData.Add(pair.Key);
                    }
                    else
                    {
                        me.PublicData.Remove(pair.Key);
                    }
                }
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player me = Me();
                Player player = request.PlayFabId != null ? FindPlayer(request.PlayFabId) : me;
                if (player == null)
                {
                    throw Fail(PlayFabErrorCode.AccountNotFound, "No such account", "PlayFabId");
                }
                GetPlayerCombinedInfoRequestParams wanted = request.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams();
                var payload = new GetPlayerCombinedInfoResultPayload();
                if (wanted.GetPlayerProfile)
                {
                    payload.PlayerProfile = new PlayerProfileModel { Locations = wanted.ProfileConstraints?.ShowLocations == true ? player.Locations : null };
                }
                if (wanted.GetPlayerStatistics)
                {
                    payload.PlayerStatistics = Statistics(player, null);
                }
                if (wanted.GetTitleData)
                {
                    payload.TitleData = TitleData;
                }
                if (wanted.GetUserData)
                {
                    payload.UserData = Records(player.Data, k => player == me || player.PublicData.Contains(k));
                }
                if (wanted.GetUserReadOnlyData)
                {
                    payload.UserReadOnlyData = Records(player.ReadOnlyData, k => true);
                }
                if (wanted.GetUserInventory)
                {
                    payload.UserInventory = Inventory(player);
                }
                if (wanted.GetUserVirtualCurrency)
                {
                    payload.UserVirtualCurrency = player.Currency;
                }
                return new GetPlayerCombinedInfoResult { InfoResultPayload = payload };
            }, resultCallback, errorCallback);
        }

        public static void GetSharedGroupData(GetSharedGroupDataRequest request, Action<GetSharedGroupDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Me();
                if (request.SharedGroupId == null || !SharedGroups.TryGetValue(request.SharedGroupId, out Dictionary<string, string> group))
                {
                    throw Fail(PlayFabErrorCode.InvalidSharedGroupId, $"No shared group {request.SharedGroupId}", "SharedGroupId");
                }
                return new GetSharedGroupDataResult { Data = group.ToDictionary(p => p.Key, p => new SharedGroupDataRecord { Value = p.Value }) };
            }, resultCallback, errorCallback);
        }

        #endregion

        #region Statistics and leaderboards

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => new GetPlayerStatisticsResult { Statistics = Statistics(Me(), request.StatisticNames) }, resultCallback, errorCallback);
        }

        public static void GetPlayerSegments(GetPlayerSegmentsRequest request, Action<GetPlayerSegmentsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => new GetPlayerSegmentsResult { Segments = Me().Segments.Select(name => new GetSegmentResult { Id = name, Name = name }).ToList() }, resultCallback, errorCallback);
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Me();
                return new GetLeaderboardResult { Leaderboard = Top(Ranking(request.StatisticName, Players.Values, null), request.StartPosition, request.MaxResultsCount) };
            }, resultCallback, errorCallback);
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player player = Target(request.PlayFabId);
                return new GetLeaderboardAroundPlayerResult { Leaderboard = Around(Ranking(request.StatisticName, Players.Values, player), player, request.MaxResultsCount) };
            }, resultCallback, errorCallback);
        }

        public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => new GetLeaderboardResult { Leaderboard = Top(Ranking(request.StatisticName, WithFriends(Me()), null), request.StartPosition, request.MaxResultsCount) }, resultCallback, errorCallback);
        }

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player me = Me();
                return new GetFriendsListResult
                {
                    Friends = me.Friends.Select(FindPlayer).Where(p => p != null).Select(p => new FriendInfo
                    {
                        FriendPlayFabId = p.PlayFabId,
                        Username = p.Username,
                        TitleDisplayName = p.DisplayName,
                        Tags = me.FriendTags.TryGetValue(p.PlayFabId, out List<string> tags) ? new List<string>(tags) : new List<string>()
                    }).ToList()
                };
            }, resultCallback, errorCallback);
        }

        public static void GetFriendLeaderboardAroundPlayer(GetFriendLeaderboardAroundPlayerRequest request, Action<GetFriendLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player player = Target(request.PlayFabId);
                return new GetFriendLeaderboardAroundPlayerResult { Leaderboard = Around(Ranking(request.StatisticName, WithFriends(Me()).Append(player).Distinct(), player), player, request.MaxResultsCount) };
            }, resultCallback, errorCallback);
        }

        #endregion

        #region Catalog, inventory and currency

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Me();
                Catalogs.TryGetValue(request.CatalogVersion ?? "", out List<CatalogItem> items);
                List<CatalogItem> catalog = OverTheWire(items ?? new List<CatalogItem>());
                catalog.ForEach(i => i.CatalogVersion = i.CatalogVersion ?? request.CatalogVersion);
                return new GetCatalogItemsResult { Catalog = catalog };
            }, resultCallback, errorCallback);
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => new GetUserInventoryResult { Inventory = Inventory(Me()) }, resultCallback, errorCallback);
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player me = Me();
                CatalogItem item = FindCatalogItem(request.CatalogVersion, request.ItemId)
                    ?? throw Fail(PlayFabErrorCode.ItemNotFound, $"Item {request.ItemId} is not in catalog {request.CatalogVersion}", "ItemId");
                if (item.VirtualCurrencyPrices == null || !item.VirtualCurrencyPrices.TryGetValue(request.VirtualCurrency ?? "", out uint price))
                {
                    throw Fail(PlayFabErrorCode.WrongVirtualCurrency, $"Item {item.ItemId} is not sold for {request.VirtualCurrency}", "VirtualCurrency");
                }
                if (price != request.Price)
                {
                    throw Fail(PlayFabErrorCode.WrongPrice, $"Item {item.ItemId} costs {price} {request.VirtualCurrency}", "Price");
                }
                me.Currency.TryGetValue(request.VirtualCurrency, out int balance);
                if (balance < price)
                {
                    throw Fail(PlayFabErrorCode.InsufficientFunds, $"{balance} {request.VirtualCurrency} is less than the price {price}");
                }
                me.Currency[request.VirtualCurrency] = balance - (int)price;
                return new PurchaseItemResult { Items = Grant(me, request.CatalogVersion, item) };
            }, resultCallback, errorCallback);
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player me = Me();
                ItemInstance instance = Instance(me, request.ItemInstanceId);
                if (request.ConsumeCount <= 0)
                {
                    throw Fail(PlayFabErrorCode.InvalidParams, "The count to consume must be positive", "ConsumeCount");
                }
                if ((instance.RemainingUses ?? 0) < request.ConsumeCount)
                {
                    throw Fail(PlayFabErrorCode.NoRemainingUses, $"Item {instance.ItemId} has {instance.RemainingUses ?? 0} uses left");
                }
                UseUp(me, instance, request.ConsumeCount);
                return new ConsumeItemResult();
            }, resultCallback, errorCallback);
        }

        public static void UnlockContainerInstance(UnlockContainerInstanceRequest request, Action<UnlockContainerItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player me = Me();
                ItemInstance container = Instance(me, request.ContainerItemInstanceId);
                if (!Containers.TryGetValue(container.ItemId, out CatalogItemBundleInfo contents))
                {
                    throw Fail(PlayFabErrorCode.ItemNotFound, $"Item {container.ItemId} is not a container", "ContainerItemInstanceId");
                }
                UseUp(me, container, 1);
                return new UnlockContainerItemResult { GrantedItems = GrantContents(me, request.CatalogVersion ?? container.CatalogVersion, contents) };
            }, resultCallback, errorCallback);
        }

        public static void RedeemCoupon(RedeemCouponRequest request, Action<RedeemCouponResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player me = Me();
                string code = request.CouponCode ?? "";
                if (RedeemedCoupons.Contains(code))
                {
                    throw Fail(PlayFabErrorCode.CouponAlreadyRedeemed, $"Coupon {code} was already redeemed", "CouponCode");
                }
                if (!Coupons.TryGetValue(code, out string itemId))
                {
                    throw Fail(PlayFabErrorCode.CouponCodeNotFound, $"No coupon {code}", "CouponCode");
                }
                CatalogItem item = FindCatalogItem(request.CatalogVersion, itemId)
                    ?? throw Fail(PlayFabErrorCode.ItemNotFound, $"Item {itemId} is not in catalog {request.CatalogVersion}", "CatalogVersion");
                RedeemedCoupons.Add(code);
                return new RedeemCouponResult { GrantedItems = Grant(me, request.CatalogVersion, item) };
            }, resultCallback, errorCallback);
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => PayFor<ValidateGooglePlayPurchaseResult>(request.ReceiptJson), resultCallback, errorCallback);
        }

        public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, Action<ValidateIOSReceiptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() => PayFor<ValidateIOSReceiptResult>(request.ReceiptData), resultCallback, errorCallback);
        }

        #endregion

        #region Cloud script and matchmaking

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Player me = Me();
                if (request.FunctionName == null || !CloudScripts.TryGetValue(request.FunctionName, out Func<CloudScriptCall, object> function))
                {
                    throw Fail(PlayFabErrorCode.CloudScriptNotFound, $"No cloud script function {request.FunctionName}", "FunctionName");
                }
                var call = new CloudScriptCall { PlayFabId = me.PlayFabId, Args = OverTheWire(request.FunctionParameter) };
                var result = new ExecuteCloudScriptResult { Logs = call.Logs };
                try
                {
                    result.FunctionResult = function(call);
                }
                catch (Exception e)
                {
                    result.Error = new ScriptExecutionError { Error = "JavascriptException", Message = e.Message, StackTrace = e.StackTrace };
                }
                return result;
            }, resultCallback, errorCallback);
        }

        public static void Matchmake(MatchmakeRequest request, Action<MatchmakeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                Me();
                GameLobby lobby = Lobbies.FirstOrDefault(l => request.LobbyId != null ? l.LobbyId == request.LobbyId : Matches(l, request));
                if (lobby == null)
                {
                    return new MatchmakeResult { Status = MatchmakeStatus.GameNotFound };
                }
                return new MatchmakeResult
                {
                    Status = MatchmakeStatus.Complete,
                    LobbyID = lobby.LobbyId,
                    ServerIPV4Address = lobby.ServerIPV4Address,
                    ServerPort = lobby.ServerPort,
                    Ticket = Guid.NewGuid().ToString("N")
                };
            }, resultCallback, errorCallback);
        }

        #endregion

        /// <summary>Does the call's work on the next frame and answers through one of the callbacks, as over the wire.</summary>
        private static void Answer<TResult>(Func<TResult> work, Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
            where TResult : PlayFabResultCommon
        {
            // customData and extraHeaders are never passed to this method, so results reach the
            // callbacks without the Request and CustomData that the PlayFab SDK sets on them.
            EngineLoop.NextFrame(() =>
            {
                TResult result = null;
                PlayFabError error = null;
                try
                {
                    result = OverTheWire(work());
                }
                catch (Failure failure)
                {
                    error = failure.Error;
                }
                if (error != null)
                {
                    errorCallback?.Invoke(error);
                }
                else
                {
                    resultCallback?.Invoke(result);
                }
            });
        }

        /// <summary>
        /// Calls made while logged out reach errorCallback on a later frame with NotAuthenticated
        /// in this stub, whereas the PlayFab SDK throws a PlayFabException at once from the API
        /// method itself and makes no request.
        /// </summary>
        private static Player Me()
        {
            return LoggedIn ?? throw Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
        }

        private static Player Target(string playFabId)
        {
            Player me = Me();
            return playFabId == null ? me : FindPlayer(playFabId) ?? throw Fail(PlayFabErrorCode.AccountNotFound, "No such account", "PlayFabId");
        }

        private static LoginResult StartSession(Player player, bool created)
        {
            if (player.Banned)
            {
                throw Fail(PlayFabErrorCode.AccountBanned, "The account is banned");
            }
            LoggedIn = player;
            SessionTicket = player.PlayFabId + "-" + Guid.NewGuid().ToString("N");
            return new LoginResult { PlayFabId = player.PlayFabId, SessionTicket = SessionTicket, NewlyCreated = created };
        }

        /// <summary>
        /// No title id is checked at login in this stub, whereas the PlayFab SDK throws a
        /// PlayFabException at once when neither the request nor PlayFabSettings gives a title id.
        /// </summary>
        private static LoginResult LoginWith(LoginKind kind, string id, bool? createAccount)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw Fail(PlayFabErrorCode.InvalidParams, $"An id for {kind} is required");
            }
            Player player = Players.Values.FirstOrDefault(p => p.Logins.TryGetValue(kind, out string linked) && linked == id);
            if (player != null)
            {
                return StartSession(player, false);
            }
            if (createAccount != true)
            {
                throw Fail(PlayFabErrorCode.AccountNotFound, $"No account is linked to this {kind} id");
            }
            player = CreatePlayer();
            player.Logins[kind] = id;
            return StartSession(player, true);
        }

        private static LoginResult LoginWithPassword(Func<Player, bool> match, string name, string password)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
            {
                throw Fail(PlayFabErrorCode.InvalidParams, "A name and a password are required");
            }
            Player player = Players.Values.FirstOrDefault(match) ?? throw Fail(PlayFabErrorCode.AccountNotFound, $"No account {name}");
            if (player.Password != password)
            {
                throw Fail(PlayFabErrorCode.InvalidEmailOrPassword, "Invalid e-mail address, user name or password");
            }
            return StartSession(player, false);
        }

        private static void CheckCredentials(Player me, string username, string email, string password)
        {
            if (string.IsNullOrEmpty(password) || password.Length < 6)
            {
                throw Fail(PlayFabErrorCode.InvalidParams, "The password must have at least 6 characters", "Password");
            }
            if (!string.IsNullOrEmpty(email) && !email.Contains("@"))
            {
                throw Fail(PlayFabErrorCode.InvalidParams, "The e-mail address is not valid", "Email");
            }
            if (!string.IsNullOrEmpty(username) && Players.Values.Any(p => p != me && Same(p.Username, username)))
            {
                throw Fail(PlayFabErrorCode.UsernameNotAvailable, $"The user name {username} is taken", "Username");
            }
            if (!string.IsNullOrEmpty(email) && Players.Values.Any(p => p != me && Same(p.Email, email)))
            {
                throw Fail(PlayFabErrorCode.EmailAddressNotAvailable, $"The e-mail address {email} is taken", "Email");
            }
        }

        private static void CheckDisplayName(Player me, string name, bool mayBeEmpty)
        {
            if (mayBeEmpty && name == "")
            {
                return;
            }
            if (string.IsNullOrEmpty(name) || name.Length < 3 || name.Length > 25)
            {
                throw Fail(PlayFabErrorCode.InvalidParams, "A display name has 3 to 25 characters", "DisplayName");
            }
            if (Players.Values.Any(p => p != me && p.DisplayName == name))
            {
                throw Fail(PlayFabErrorCode.NameNotAvailable, $"The display name {name} is taken", "DisplayName");
            }
        }

        private static TResult Link<TResult>(LoginKind kind, string id, bool? forceLink) where TResult : new()
        {
            Player me = Me();
            if (string.IsNullOrEmpty(id))
            {
                throw Fail(PlayFabErrorCode.InvalidParams, $"An id for {kind} is required");
            }
            Player other = Players.Values.FirstOrDefault(p => p != me && p.Logins.TryGetValue(kind, out string linked) && linked == id);
            bool force = forceLink == true;
            if (other != null && !force)
            {
                throw Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, $"This {kind} id is linked to another account");
            }
            if (me.Logins.TryGetValue(kind, out string mine) && mine != id && !force)
            {
                throw Fail(PlayFabErrorCode.AccountAlreadyLinked, $"This account is already linked to a {kind} id");
            }
            other?.Logins.Remove(kind);
            me.Logins[kind] = id;
            return new TResult();
        }

        /// <summary>Unlinks the player's id of that kind; a given id must be the one linked.</summary>
        private static TResult Unlink<TResult>(LoginKind kind, string id) where TResult : new()
        {
            Player me = Me();
            if (!me.Logins.TryGetValue(kind, out string linked) || (id != null && id != linked))
            {
                throw Fail(PlayFabErrorCode.AccountNotLinked, $"This account is not linked to that {kind} id");
            }
            me.Logins.Remove(kind);
            return new TResult();
        }

        private static TResult PayFor<TResult>(string receipt) where TResult : new()
        {
            Player me = Me();
            string itemId = ReceiptItem?.Invoke(receipt) ?? throw Fail(PlayFabErrorCode.InvalidReceipt, "The receipt is not paid");
            CatalogItem item = FindCatalogItem(null, itemId) ?? throw Fail(PlayFabErrorCode.ItemNotFound, $"No catalog has item {itemId}");
            Grant(me, null, item);
            return new TResult();
        }

        private static ItemInstance Instance(Player player, string itemInstanceId)
        {
            return player.Inventory.Find(i => i.ItemInstanceId == itemInstanceId)
                ?? throw Fail(PlayFabErrorCode.ItemNotFound, $"No item instance {itemInstanceId} in the inventory");
        }

        /// <summary>Takes uses off an instance; one that has none left (or never had any) leaves the inventory.</summary>
        private static void UseUp(Player player, ItemInstance instance, int count)
        {
            instance.RemainingUses -= count;
            if (!(instance.RemainingUses > 0))
            {
                player.Inventory.Remove(instance);
            }
        }

        /// <summary>The player's inventory, less the instances whose time is up.</summary>
        private static List<ItemInstance> Inventory(Player player)
        {
            player.Inventory.RemoveAll(i => i.Expiration <= DateTime.UtcNow);
            return player.Inventory;
        }

        private static Dictionary<string, UserDataRecord> Records(Dictionary<string, string> data, Func<string, bool> include)
        {
            return data.Where(p => include(p.Key)).ToDictionary(p => p.Key, p => new UserDataRecord { Value = p.Value });
        }

        private static List<StatisticValue> Statistics(Player player, List<string> names)
        {
            return player.Statistics.Where(s => names == null || names.Contains(s.Key))
                .Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList();
        }

        private static IEnumerable<Player> WithFriends(Player player)
        {
            return new[] { player }.Concat(player.Friends.Select(FindPlayer).Where(p => p != null));
        }

        /// <summary>Highest value first; <paramref name="target"/> is ranked even without the statistic (as 0).</summary>
        private static List<PlayerLeaderboardEntry> Ranking(string statistic, IEnumerable<Player> among, Player target)
        {
            return among.Where(p => p == target || (statistic != null && p.Statistics.ContainsKey(statistic)))
                .Select(p => new PlayerLeaderboardEntry
                {
                    PlayFabId = p.PlayFabId,
                    DisplayName = p.DisplayName,
                    StatValue = statistic != null && p.Statistics.TryGetValue(statistic, out int value) ? value : 0
                })
                .OrderByDescending(e => e.StatValue)
                .Select((e, position) =>
                {
                    e.Position = position;
                    return e;
                })
                .ToList();
        }

        private static List<PlayerLeaderboardEntry> Top(List<PlayerLeaderboardEntry> ranking, int start, int? count)
        {
            return ranking.Skip(start).Take(count ?? 10).ToList();
        }

        private static List<PlayerLeaderboardEntry> Around(List<PlayerLeaderboardEntry> ranking, Player player, int? count)
        {
            int size = count ?? 10;
            int at = ranking.FindIndex(e => e.PlayFabId == player.PlayFabId);
            int start = Math.Max(0, Math.Min(at - size / 2, ranking.Count - size));
            return Top(ranking, start, size);
        }

        private static bool Matches(GameLobby lobby, MatchmakeRequest request)
        {
            return lobby.GameMode == request.GameMode
                && (request.BuildVersion == null || lobby.BuildVersion == request.BuildVersion)
                && (request.Region == null || lobby.Region == request.Region)
                && (request.TagFilter?.Includes == null || request.TagFilter.Includes.Count == 0
                    || request.TagFilter.Includes.Any(tags => (tags.Data ?? new Dictionary<string, string>())
                        .All(tag => lobby.Tags.TryGetValue(tag.Key, out string value) && value == tag.Value)));
        }

        private static bool Same(string a, string b)
        {
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static string NullIfEmpty(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
