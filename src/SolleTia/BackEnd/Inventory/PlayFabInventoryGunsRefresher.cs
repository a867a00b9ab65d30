/*
 * Checks whether the player's guns match the gun catalog and, when they do not, asks PlayFab cloud
 * script to regrant guns and sell surplus ones before reloading the inventory. RefreshGuns runs a
 * local check first. Only when that check fails does it ask the server "isGunsRefreshed", and a
 * false or failed answer leads to "grantAllGunsToUser". The grant result either lists guns to
 * sell, which a coroutine sells one at a time using the shared static index and busy flag, or goes
 * straight to an inventory update. Most paths end by setting
 * PlayFabBasicLoader.Instance.GunRefreshResult to true.
 */
namespace SolleTia.BackEnd.Inventory
{
    using System;
    using System.Collections;
    using System.Linq;
    using Core;
    using JetBrains.Annotations;
    using PlayFab;
    using PlayFab.ClientModels;
    using PlayFab.Json;
    using UI.UGUI;
    using UnityEngine;
    using Debug = Core.Debug;

    public class PlayFabInventoryGunsRefresher : MonoBehaviour
    {
        [UsedImplicitly]
        private void Awake()
        {
            // The static methods start their coroutines on this instance, so it must be set before
            // a grant result arrives.
            instance = this;
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            // Clears the reference only if this component is the registered one, so destroying a
            // second copy leaves the active one in place.
            if (instance == this)
            {
                instance = null;
            }
        }

        public static void RefreshGuns()
        {
            // When the local check finds nothing wrong, the server is not asked and the guns are
            // treated as refreshed.
            if (!NeedRefreshGunsLocally())
            {
                CheckGunsRefreshCallback(true);
            }
            else
            {
                CheckGunsRefresh(CheckGunsRefreshCallback);
            }
        }

        /// <summary>
        /// The callback gets the server's answer. It gets false when the "result" key is missing or
        /// the call fails.
        /// </summary>
        private static void CheckGunsRefresh(Action<bool> callback = null)
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "isGunsRefreshed",
                SpecificRevision = 847
            };
            Action<ExecuteCloudScriptResult> successCallback = result =>
            {
                var jsonResultObject = result.FunctionResult as JsonObject;

                if (jsonResultObject != null &&
                    jsonResultObject.ContainsKey("result"))
                {
                    // The value is read as a string, so "true" gives true. bool.Parse throws on
                    // any text other than a boolean.
                    var refreshResult = bool.Parse((string)jsonResultObject["result"]);
                    callback?.Invoke(refreshResult);
                }
                else
                {
                    callback?.Invoke(false);
                }
            };
            Action<PlayFabError> errorCallback = error =>
            {
                PlayFabErrorCtrl.onError(error);
                callback?.Invoke(false);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, successCallback, errorCallback);
        }

        /// <summary>
        /// True only marks the loader as done. False starts a full regrant.
        /// </summary>
        private static void CheckGunsRefreshCallback(bool result)
        {
            Debug.LogPlayFab($"Player's guns refreshed: {result}");

            if (result)
            {
                PlayFabBasicLoader.Instance.GunRefreshResult = true;
            }
            else
            {
                RefreshAllInventoryGuns();
            }
        }

        private static void RefreshAllInventoryGuns()
        {
            try
            {
                var request = new ExecuteCloudScriptRequest
                {
                    FunctionName = "grantAllGunsToUser",
                    SpecificRevision = 847
                };
                Action<ExecuteCloudScriptResult> check = result =>
                {
                    var jsonResultObject = result.FunctionResult as JsonObject;

                    // Even when the cloud script reports an error, the loader flag is set so that
                    // loading can move on.
                    if (result.Error != null)
                    {
                        Debug.LogErrorPlayFab(result.Error.Message + " " + result.Error.Error + " " +
                                              result.Error.StackTrace);
                        PlayFabBasicLoader.Instance.GunRefreshResult = true;
                        return;
                    }
                    // When FunctionResult is not a JSON object and there is no error, neither
                    // branch runs.
                    if (jsonResultObject != null)
                    {
                        Debug.LogPlayFab($"Refresh all guns: {result.FunctionResult}");

                        if (jsonResultObject.ContainsKey("gunsToSell"))
                        {
                            // The "gunsToSell" value is turned back into text and parsed as a
                            // string array of item ids.
                            var gunsToSell =
                                PlayFab.Json.JsonWrapper.DeserializeObject<string[]>(jsonResultObject["gunsToSell"]
                                    .ToString());
                            instance.StartCoroutine(SellExcessGuns(gunsToSell));
                        }
                        else
                        {
                            instance.StartCoroutine(UpdateInventoryWithContinueLoading());
                        }
                    }
                };
                Action<PlayFabError> error = errorResult =>
                {
                    PlayFabErrorCtrl.onError(errorResult);
                    PlayFabBasicLoader.Instance.GunRefreshResult = true;
                };

                PlayFabClientAPI.ExecuteCloudScript(request, check, error);
            }
            catch (Exception e)
            {
                // Exceptions thrown while building or sending the request are logged, and the
                // loader flag is still set.
                Debug.LogErrorPlayFab(e);
                PlayFabBasicLoader.Instance.GunRefreshResult = true;
            }
        }

        /// <summary>
        /// Sales run one after another. While isSelling is true the loop yields a frame, and
        /// GunSellCallback advances the index. With three guns, index 0 is sold, then 1, then 2,
        /// and once the index reaches 3 the loop exits and the inventory update starts.
        /// </summary>
        private static IEnumerator SellExcessGuns(string[] gunsToSell)
        {
            if (gunsToSell.Length == 0)
            {
                Debug.LogPlayFab("Nothing to sell. All right");
                instance.StartCoroutine(UpdateInventoryWithContinueLoading());
                yield break;
            }
            // The index is static and shared between runs, so it is reset here.
            currentSellingGunIndex = 0;

            while (currentSellingGunIndex < gunsToSell.Length)
            {
                if (isSelling)
                {
                    yield return null;
                }
                else
                {
                    isSelling = true;
                    PlayFabInventoryGuns.SellGun(gunsToSell[currentSellingGunIndex], GunSellCallback);
                }
            }

            instance.StartCoroutine(UpdateInventoryWithContinueLoading());
        }

        private static void GunSellCallback(bool result)
        {
            Debug.LogPlayFab("Sell gun result:  " + result);
            // The index advances whatever the result, so a failed sale is not retried.
            currentSellingGunIndex++;
            isSelling = false;
        }

        private static IEnumerator UpdateInventoryWithContinueLoading()
        {
            const float resultNoLoadTime = 0.3f;
            Action<bool> callback = result =>
            {
                Debug.LogPlayFab("Inventory updated!");
                PlayFabBasicLoader.Instance.GunRefreshResult = true;
            };

            // Waits 0.3 seconds before asking for the updated inventory.
            yield return new WaitForSeconds(resultNoLoadTime);

            PlayFabInventoryCtrl.UpdateInventory(callback);
            // Runs right after the update request is sent, without waiting for its callback.
            PlayFabCtrl.ProcessChange();
        }

        private static bool NeedRefreshGunsLocally()
        {
            var playerGunClasses = PlayFabInventoryGuns.AllPlayerGunClasses;

            // A gun in this catalog that is neither hands nor purchasable and is missing from the
            // player's gun classes means a refresh is needed.
            foreach (var item in PlayFabCatalogsCtrl.GetCatalog("5"))
            {
                if (item.IsGun() &&
                    !item.IsGunHands() &&
                    !item.IsPurchasableItem() &&
                    !playerGunClasses.Contains(item.ItemId))
                {
                    return true;
                }
            }

            // Pairwise comparison to find a duplicated gun class. An empty or single-item array
            // skips the loop.
            for (var i = 0; i < playerGunClasses.Length - 1; i++)
            {
                for (var j = i + 1; j < playerGunClasses.Length; j++)
                {
                    if (playerGunClasses[i] == playerGunClasses[j])
                    {
                        return true;
                    }
                }
            }

            Debug.Log($"Guns checked locally - ok");
            return false;
        }

        #region Fields

        /// <summary> Синглтон. </summary>
        private static PlayFabInventoryGunsRefresher instance;

        /// <summary> Текущий индекс продаваемого оружия. </summary>
        private static int currentSellingGunIndex;

        /// <summary> Проверка - продается ли сейчас оружие. </summary>
        private static bool isSelling;

        #endregion Fields
    }
}
