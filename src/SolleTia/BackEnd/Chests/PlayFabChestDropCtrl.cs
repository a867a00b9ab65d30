using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = Core.Debug;

namespace SolleTia.BackEnd.Chests
{
    /// <summary>
    /// Оболочка над объектом, позволяющего получить сундуки.
    /// </summary>
    public class PlayFabChestDropCtrl : MonoBehaviour
    {
        public struct ChestDropInfo
        {
            /// <summary>
            /// Chances are read from user read-only data; a missing key leaves a field at 0.
            /// </summary>
            public float BasicChance;
            public float WinMatchChance;
            public float PremiumChance;
            public float BestPlayerChance;

            /// <summary>
            /// Есть ли у игрока хоть один шанс (к нему можно обращаться, объект всегда валиден).
            /// </summary>
            public bool HasAnyDropChance => BestPlayerChance > 0 || WinMatchChance > 0;

            /// <summary>
            /// Есть ли у игрока шанс на лучший сундук (к нему можно обращаться, объект всегда валиден).
            /// </summary>
            public bool HasBestPlayerDropChance => BestPlayerChance > 0;

            /// <summary>
            /// Есть ли у игрока шанс на сундук "за победу в матче" (к нему можно обращаться, объект всегда валиден).
            /// </summary>
            public bool HasWinMatchDropChance => WinMatchChance > 0;
        }

        protected const string DROP_CHANCE_BASIC = "basic";
        protected const string DROP_CHANCE_WIN_MATCH = "winMatch";
        protected const string DROP_CHANCE_PREMIUM = "premium";
        protected const string DROP_CHANCE_BEST_PLAYER = "bestPlayer";

        /// <summary>
        /// Id сундука, который получает игрок завершив матч
        /// </summary>
        public static string WinMatchChestId { get; private set; } = "Chest_basic"; 

        /// <summary>
        /// Информация о шансах дропа сундуков игрока.
        /// </summary>
        public static ChestDropInfo DropInfo { get; private set; }

        /// <summary>
        /// Подписка на обновление сундуков.
        /// </summary>
        public static Action RefreshChestDropInfo;

        /// <summary>
        /// Изменяет локальное значение шанса дропа сундука.
        /// </summary>
        public static void SetWinMatchChance(float value)
        {
            // DropInfo is a struct property, so it is copied, changed and written back; setting
            // the field on the property directly would not compile.
            ChestDropInfo dropInfo = DropInfo;
            dropInfo.WinMatchChance = value;
            DropInfo = dropInfo;
        }

        public static void SetBestPlayerChance(float value)
        {
            ChestDropInfo dropInfo = DropInfo;
            dropInfo.BestPlayerChance = value;
            DropInfo = dropInfo;
        }

        /// <summary>
        /// Обрабатывает информацию о дропе сундуков из хранилища (пользовательских данных).
        /// </summary>
        protected static void ParceChestDrop(JsonObject dropInfoObj)
        {
            // Starts from an all-zero struct, so keys missing from the JSON reset those chances to
            // 0 instead of keeping old values.
            ChestDropInfo dropInfo = new ChestDropInfo();
            if (dropInfoObj != null)
            {
                // Стандартный сундук
                if (dropInfoObj.ContainsKey(DROP_CHANCE_BASIC))
                {
                    dropInfo.BasicChance = Convert.ToSingle(dropInfoObj[DROP_CHANCE_BASIC]);
                }

                // Сундук за матч
                if (dropInfoObj.ContainsKey(DROP_CHANCE_WIN_MATCH))
                {
                    dropInfo.WinMatchChance = Convert.ToSingle(dropInfoObj[DROP_CHANCE_WIN_MATCH]);
                }

                // Платный сундук
                if (dropInfoObj.ContainsKey(DROP_CHANCE_PREMIUM))
                {
                    dropInfo.PremiumChance = Convert.ToSingle(dropInfoObj[DROP_CHANCE_PREMIUM]);
                }

                // шанс получить сундук за лучшего игрока
                if (dropInfoObj.ContainsKey(DROP_CHANCE_BEST_PLAYER))
                {
                    dropInfo.BestPlayerChance = Convert.ToSingle(dropInfoObj[DROP_CHANCE_BEST_PLAYER]);
                }
            }

            // The whole struct is replaced in one assignment after parsing.
            DropInfo = dropInfo;
        }

        /// <summary>
        /// Собирает актуальную информацию о дропе сундуков.
        /// </summary>
        public void RefreshInfo()
        {
            OnChangeReadOnlyData();
        }

        protected void Awake()
        {
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnChangeReadOnlyData;
            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated += OnTitleDataChanged;
            // Invoking RefreshChestDropInfo re-reads the chances on every live controller.
            RefreshChestDropInfo += OnChangeReadOnlyData;
        }

        protected void OnDestroy()
        {
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnChangeReadOnlyData;
            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated -= OnTitleDataChanged;
            RefreshChestDropInfo -= OnChangeReadOnlyData;
        }

        private void OnTitleDataChanged(Dictionary<string, string> changedKeys)
        {
            if (changedKeys.ContainsKey("finishGameRewardsInfo"))
            {
                // Only the winning-match chest id is taken from title data; WinMatchChestId keeps
                // its default until the key arrives.
                JsonObject dropInfo = JsonWrapper.DeserializeObject<JsonObject>(changedKeys["finishGameRewardsInfo"]);
                if (dropInfo.ContainsKey("winMatchChest"))
                {
                    WinMatchChestId = dropInfo["winMatchChest"] as string;
                }
            }
        }

        /// <summary>
        /// GrantChestToken.
        /// </summary>
        public static void GrantChestToken(ChestDropType chestDropType, Action<bool, GrantChestResult> callBack)
        {
            // Skips the server call when the player has no chance at all and reports failure with
            // an empty result.
            if (DropInfo.HasAnyDropChance == false)
            {
                callBack?.Invoke(false, new GrantChestResult());
                return;
            }

            // Types other than BestPlayer and WinMatch are sent as an empty string.
            string type = GetTypeNameForParameter(chestDropType);

            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "grantChestToken",
                FunctionParameter = new { type },
                SpecificRevision = 847,
            };

            PlayFabClientAPI.ExecuteCloudScript(request,
                result =>
                {
                    try
                    {
                        // Success requires status "OK" and a "result" entry, which holds a JSON
                        // string that is parsed a second time.
                        if (result.FunctionResult is JsonObject response && response.ContainsKey("status") && (response["status"] as string) == "OK" && response.ContainsKey("result"))
                        {
                            GrantChestResult serverResult = PlayFabSimpleJson.DeserializeObject<GrantChestResult>(response["result"] as string);
                            callBack?.Invoke(true, serverResult);
                            return;
                        }
                        else
                        {
                            Debug.LogPlayFab("ChooseChestToken is wrong: " + result.FunctionResult);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogErrorPlayFab("Finish parse: " + result.FunctionResult + " || " + e.StackTrace);
                    }

                    // Every path that is not a success ends here, so the callback always runs
                    // exactly once with false.
                    callBack?.Invoke(false, new GrantChestResult());
                },
                error =>
                {
                    PlayFabErrorCtrl.onError(error);
                    callBack?.Invoke(false, new GrantChestResult());
                }
                );
        }

        /// <summary>
        /// CallBack на обновление ReadOnlyData.
        /// </summary>
        private void OnChangeReadOnlyData()
        {
            // Before read-only data is loaded the current chances are kept as they are.
            if (PlayFabUserInfoCtrl.userReadOnlyData == null)
            {
                return;
            }

            // Without a "ChestDrop" entry all chances are cleared.
            if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("ChestDrop") == false)
            {
                DropInfo = new ChestDropInfo();
                return;
            }

            ParceChestDrop(JsonWrapper.DeserializeObject<JsonObject>(PlayFabUserInfoCtrl.userReadOnlyData["ChestDrop"].Value));
        }

        /// <summary>
        /// Получает расшифровку типа сундука.
        /// </summary>
        private static string GetTypeNameForParameter(ChestDropType chestDropType)
        {
            switch (chestDropType)
            {
                case ChestDropType.BestPlayer:
                    return DROP_CHANCE_BEST_PLAYER;
                case ChestDropType.WinMatch:
                    return DROP_CHANCE_WIN_MATCH;
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Информация о результате дропа сундуков.
    /// </summary>
    [Serializable]
    public class GrantChestResult
    {
        // "" - значит не было сундука
        // null - значит сундук незначительный
        public string TableResultItemId;

        /// <summary>
        /// An empty or null list means no chest was granted.
        /// </summary>
        public List<ItemInstance> GrantedItems;

        /// <summary>
        /// Есть ли какой либо предмет в сундуке (получил ли игрок сундук?)
        /// </summary>
        public bool HasResult => GrantedItems != null && GrantedItems.Count > 0;

        /// <summary>
        ///  Выпал ли сундук лучшего игрока?
        /// </summary>
        public bool HasBestPlayerResult => HasResult && string.IsNullOrEmpty(TableResultItemId) == false;
    }
}
