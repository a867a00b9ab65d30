/*
 * Runs the loading steps that follow a login and decides whether the login can finish.
 * StartLoading resets a ten-slot array of nullable results and starts every step as a coroutine at
 * once. Order comes from polling: each step waits, checking every 0.1 s, until the slot it depends
 * on is no longer null (null means pending, true success, false failure). UpdateUserData waits
 * until every step has reported, then either reports failure through the callback or loads saved
 * state and starts the follow-up requests. IsProceedAfterLoad marks a load in progress and serves
 * as a cancel flag that BreakLogin clears.
 */
using Core;
using static Core.Client;
using SolleTia.BackEnd.Inventory;
using Network.Purchases;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UI.UGUI.Offers;
using UnityEngine;
using UI.UGUI;
using UnityHelpers;

namespace SolleTia.BackEnd {
    public class PlayFabBasicLoader : MonoBehaviour {
        #region PROPERTIES

        /// <summary>
        /// A single cached wait object shared by every polling loop, so each loop checks again
        /// every 0.1 s without allocating a new one.
        /// </summary>
        readonly WaitForSeconds waiter = new WaitForSeconds(.1f);

        /// <summary>
        /// Set in Awake and cleared in OnDestroy only if it still points at this object; the cloud
        /// script callback writes its results through it.
        /// </summary>
        public static PlayFabBasicLoader Instance { get; private set; }

        /// <summary>
        /// True while a load runs. BreakLogin clears it mid-load, which turns the final step's
        /// success branch into a logout and silences the progress texts.
        /// </summary>
        public bool IsProceedAfterLoad { get; set; }

        /// <summary>
        /// Each of the ten result properties reads or writes one slot of basicCoroutinesResults.
        /// The array exists only after StartLoading, so using any of them earlier throws a
        /// NullReferenceException.
        /// </summary>
        public bool? UserInfoResult {
            get {
                return basicCoroutinesResults[(int)Index.UserInfo];
            }
            set {
                basicCoroutinesResults[(int)Index.UserInfo] = value;
            }
        }
        public bool? CatalogResult {
            get {
                return basicCoroutinesResults[(int)Index.Catalog];
            }
            set {
                basicCoroutinesResults[(int)Index.Catalog] = value;
            }
        }
        public bool? InventoryResult {
            get {
                return basicCoroutinesResults[(int)Index.Inventory];
            }
            set {
                basicCoroutinesResults[(int)Index.Inventory] = value;
            }
        }
        public bool? GunRefreshResult {
            get {
                return basicCoroutinesResults[(int)Index.Guns];
            }
            set {
                basicCoroutinesResults[(int)Index.Guns] = value;
            }
        }
        public bool? EquipmentResult {
            get {
                return basicCoroutinesResults[(int)Index.Equipment];
            }
            set {
                basicCoroutinesResults[(int)Index.Equipment] = value;
            }
        }
        public bool? UserDataResult {
            get {
                return basicCoroutinesResults[(int)Index.UserData];
            }
            set {
                basicCoroutinesResults[(int)Index.UserData] = value;
            }
        }
        public bool? RefreshOfUpgradesResult {
            get {
                return basicCoroutinesResults[(int)Index.Upgrades];
            }
            set {
                basicCoroutinesResults[(int)Index.Upgrades] = value;
            }
        }
        public bool? RefreshChipsUpgradesResult {
            get {
                return basicCoroutinesResults[(int)Index.ChipsUpgrades];
            }
            set {
                basicCoroutinesResults[(int)Index.ChipsUpgrades] = value;
            }
        }
        public bool? GetVersionResult {
            get {
                return basicCoroutinesResults[(int)Index.GetVersion];
            }
            set {
                basicCoroutinesResults[(int)Index.GetVersion] = value;
            }
        }
        public bool? RefreshGrantedCharactersResult {
            get {
                return basicCoroutinesResults[(int)Index.GrantedCharacters];
            }
            set {
                basicCoroutinesResults[(int)Index.GrantedCharacters] = value;
            }
        }

        /// <summary>
        /// Kept outside the array, so StartLoading does not reset it and a value from an earlier
        /// load carries over.
        /// </summary>
        public bool? ValidateNameResult { get; set; }

        /// <summary>
        /// Handed to the tutorial and name controllers in UpdateUserData once the load succeeds.
        /// </summary>
        public Dictionary<string, UserDataRecord> userDataDictionary { get; set; }

        /// <summary>
        /// When set, UpdateEquip loads equipment for existing accounts and UpdateUserData calls
        /// UpdateInventory before finishing.
        /// </summary>
        public bool IsForceUpdateInventory;

        /// <summary>
        /// Indexed by Index; its length of 10 is fixed in StartLoading and must grow with any new
        /// Index member.
        /// </summary>
        bool?[] basicCoroutinesResults;

        /// <summary>The slot of each loading step in basicCoroutinesResults.</summary>
        private enum Index
        {
            UserInfo,
            Catalog,
            Inventory,
            Guns,
            Equipment,
            UserData,
            Upgrades,
            ChipsUpgrades,
            GetVersion,
            GrantedCharacters
        }
        #endregion

        #region LOAD

        private void Awake() {
            Instance = this;
        }

        protected void OnDestroy() {
            if(Instance == this) {
                Instance = null;
            }
        }

        /// <summary>
        /// A fresh array puts all ten slots back to null, so every polling step waits again. The
        /// callback gets false and the version result on failure; on success it is passed to
        /// GetPhotonToken.
        /// </summary>
        public void StartLoading(Action<bool, bool> callback) {
            basicCoroutinesResults = new bool?[10];
            IsProceedAfterLoad = true;
            LoadBasicCoroutines(callback);
        }

        /// <summary>
        /// True once every step has reported, whatever the outcome. ValidateNameResult is part of
        /// the check but is not written in this class.
        /// </summary>
        public bool IsReadyToUpdateUserData() {
            return UserInfoResult != null
                && CatalogResult != null
                && GunRefreshResult != null
                && InventoryResult != null
                && EquipmentResult != null
                && UserDataResult != null
                && RefreshOfUpgradesResult != null
                && RefreshChipsUpgradesResult != null
                && GetVersionResult != null
                && ValidateNameResult != null
                && RefreshGrantedCharactersResult != null;
        }

        /// <summary>
        /// All results must be true except GunRefreshResult, which only has to be present: with
        /// guns false and everything else true this still returns true.
        /// </summary>
        public bool IsAbleToUpdateUserData() {
            return UserInfoResult == true
                && CatalogResult == true
                && GunRefreshResult != null
                && InventoryResult == true
                && EquipmentResult == true
                && UserDataResult == true
                && RefreshOfUpgradesResult == true
                && RefreshChipsUpgradesResult == true
                && GetVersionResult == true
                && ValidateNameResult == true
                && RefreshGrantedCharactersResult == true;
        }

        /// <summary>
        /// Dependencies: catalog starts at once, user info waits for the catalog, version waits for
        /// user info, guns, characters and upgrades wait for inventory, equipment waits for guns,
        /// and user data waits for all. New accounts run the default-kingdom cloud script instead
        /// of the two upgrade refreshes.
        /// </summary>
        private void LoadBasicCoroutines(Action<bool, bool> callBack) {
            StartCoroutine(UpdateCatalog());
            StartCoroutine(UpdateUserInfo());
            StartCoroutine(ValidateVersion());
            StartCoroutine(RefreshGuns());
            StartCoroutine(RefreshCharacters());
            if(PlayFabLoginCtrl.IsNewlyCreated) {
                StartCoroutine(SaveDefaultConditionKingdom());
            } else {
                StartCoroutine(RefreshUpgrades());
                StartCoroutine(RefreshChipsUpgrades());
            }
            StartCoroutine(UpdateEquip());
            StartCoroutine(UpdateUserData(callBack));
        }

        /// <summary>
        /// Fallback when the cloud script fails or returns no result; it also starts a second gun
        /// refresh besides the one from LoadBasicCoroutines.
        /// </summary>
        void ExecuteDefaultRefreshCoroutines() {
            StartCoroutine(RefreshGuns());
            StartCoroutine(RefreshUpgrades());
            StartCoroutine(RefreshChipsUpgrades());
        }

        private IEnumerator UpdateUserInfo() {
            // A loop that always breaks after one pass, so it acts as an if around the progress
            // text.
            while(IsProceedAfterLoad) {
                UserPanel.SetProgresString("Update info");
                break;
            }
            // Holds the user info request until the catalog slot has a result.
            while(CatalogResult == null) {
                yield return waiter;
            }
            PlayFabCtrl.ProcessChange();
            // Everything the other steps wait for comes with it: the inventory, the private data and
            // the equipment, and the title data that the version check reads.
            PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true, true, true, true, true, true);
            PurchaseTicketsContainer.OnLogIn(PlayFabCtrl.PlayFabId);
            yield return null;
        }

        private IEnumerator ValidateVersion() {
            while(UserInfoResult == null) {
                yield return waiter;
            }

            // Dev builds read "minimalBuildVersion"; every other configuration reads the release
            // key.
            string minimalVersion = PlayFabTitleDataCtrl.GetTitleDataValue(SettingsCtrl.CurrentBuildConfiguration() == SettingsCtrl.BuildConfiguration.dev ? "minimalBuildVersion" : "minimalBuildVersionReliase");
            if(minimalVersion != null) {
                if(minimalVersion.ValidateGameVersion()) {
                    StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.VersionControll, "True");
                    GetVersionResult = true;
                } else {
                    StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.VersionControll, "false");
                    NotificationViewManager.ShowOldVersionWarningWindow(Localization.Get("backend_outdated_version_error_msg"), OnAceptOldVersion);
                    GetVersionResult = false;
                }
            } else {
                // With no value for the key, the warning is shown but GetVersionResult stays null,
                // so UpdateUserData keeps waiting.
                NotificationViewManager.ShowOldVersionWarningWindow(Localization.Get("backend_outdated_version_error_msg"), OnAceptOldVersion);
            }
            yield return null;
        }

        private void OnAceptOldVersion(bool result) {
            // Ignores the result and opens this app's store page through the market scheme.
            Application.OpenURL("market://details?id=" + Application.identifier);
        }

        /// <summary>
        /// Starts without waiting on any slot; it does not write CatalogResult itself.
        /// </summary>
        private IEnumerator UpdateCatalog() {
            if(IsProceedAfterLoad) {
                UserPanel.SetProgresString("Update items");
            }
            PlayFabCatalogsCtrl.UpdateAllCatalogs();
            PlayFabUserInfoCtrl.UpdateStatistics(null);
            yield return null;
        }

        private IEnumerator SaveDefaultConditionKingdom() {
            // Runs a server function pinned to a fixed revision to set up a new account's
            // defaults.
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest() {
                FunctionName = "setDefaultConditionKingdom",
                SpecificRevision = 847
            };
            Action<ExecuteCloudScriptResult> onSuccess = result => {
                JsonObject jsonResult = result.FunctionResult as JsonObject;
                // A "result" key counts as success: both upgrade slots are marked true directly
                // and no refresh coroutine runs.
                if(jsonResult != null && jsonResult.ContainsKey("result")) {
                    Instance.RefreshChipsUpgradesResult = true;
                    Instance.RefreshOfUpgradesResult = true;
                    return;
                }
                ExecuteDefaultRefreshCoroutines();
            };

            // On error it reports the error, then runs the same refreshes an existing account
            // would.
            Action<PlayFabError> onError = error => {
                PlayFabErrorCtrl.onError(error);
                ExecuteDefaultRefreshCoroutines();
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError);
            yield return null;
        }

        /// <summary>
        /// Waits on InventoryResult, which fills once the inventory from UpdateUserInfo arrives.
        /// </summary>
        private IEnumerator RefreshGuns() {
            while(InventoryResult == null) {
                yield return waiter;
            }
            PlayFabErrorCtrl.AddDebugMessage("refreshing guns");

            if(IsProceedAfterLoad) {
                UserPanel.SetProgresString("Refreshing guns");
            }
            PlayFabInventoryGunsRefresher.RefreshGuns();
            yield return null;
        }

        private IEnumerator RefreshUpgrades() {
            while(InventoryResult == null) {
                yield return waiter;
            }
            PlayFabErrorCtrl.AddDebugMessage("refreshing guns");

            if(IsProceedAfterLoad) {
                UserPanel.SetProgresString("Baking cupcakes");
            }
            PlayFabUpgradesRefresher.RefreshUpgrades();
            yield return null;
        }

        private IEnumerator RefreshCharacters() {
            while(InventoryResult == null) {
                yield return waiter;
            }
            PlayFabErrorCtrl.AddDebugMessage("filling bottles with water");
            PlayFabCharactersGranter.CheckGrantedCharacters();
            yield return null;
        }

        private IEnumerator RefreshChipsUpgrades() {
            while(InventoryResult == null) {
                yield return waiter;
            }
            PlayFabUpgradesRefresher.RefreshChipsUpgrades();
            yield return null;
        }

        /// <summary>
        /// Waits for the gun refresh, so it runs after inventory and guns; it acts only if the
        /// inventory succeeded and writes no result slot.
        /// </summary>
        private IEnumerator UpdateEquip() {
            while(GunRefreshResult == null) {
                yield return waiter;
            }
            if(InventoryResult == true) {
                PlayFabErrorCtrl.AddDebugMessage("success update inventory.");
                if(IsProceedAfterLoad) {
                    UserPanel.SetProgresString("Load equipment");
                }
                // Equipment is loaded only on a forced inventory update for an account that
                // existed before this login.
                if(IsForceUpdateInventory && !PlayFabLoginCtrl.IsNewlyCreated) {
                    EquipmentManager.Load();
                }
                PlayFabCtrl.ProcessChange();
            }
        }

        private IEnumerator UpdateUserData(Action<bool, bool> callBack) {
            // Waits until all eleven results are non-null, including ValidateNameResult.
            while(!IsReadyToUpdateUserData()) {
                yield return waiter;
            }

            if(!IsAbleToUpdateUserData()) {
                // A null version result becomes false. Example: version true but inventory false
                // gives (false, true), which tells an outdated build apart from other failures.
                callBack(false, GetVersionResult ?? false);
            } else {
                if(IsForceUpdateInventory) {
                    PlayFabInventoryCtrl.UpdateInventory();
                }

                // Reached with the flag still true only if BreakLogin was not called during the
                // load; it is cleared here so a later BreakLogin logs out directly.
                if(IsProceedAfterLoad) {
                    IsProceedAfterLoad = false;
                    UserPanel.LockBackButton();

                    if(UserDataResult == true) {
                        UnlockableItemsManager.LoadPlayerUnlockableItemsState();
                        TutorialManager.LoadTutorialState(userDataDictionary);
                        PlayFabUserNameCtrl.ConfigureChangeNameStateWithUserData(userDataDictionary);
                    }
                    // The caller's callback is passed on rather than called here.
                    PlayFabCtrl.GetPhotonToken(callBack);
                    PlayFabFriendsCtrl.UpdateFriendList(true, null);
                    PlayFabOffersCtrl.UpdateOffers();
                    PlayFabMinerCtrl.RefreshMinersInfo();
                    WindowManager.ClearRedirectToShopAction();
                } else {
                    // Cancelled login: logs out and returns the panel to its previous screen.
                    PlayFabLoginCtrl.LogOut(false);
                    UserPanel.CallOnBack();
                    UserPanel.UnlockBackButton();
                }
            }
            // Runs on every path, success or failure.
            PlayFabCtrl.ProcessChange();
        }

        /// <summary>
        /// With no load running it logs out at once; during a load it only clears the flag, and
        /// UpdateUserData logs out after all steps report.
        /// </summary>
        public void BreakLogin() {
            if(!IsProceedAfterLoad) {
                PlayFabLoginCtrl.LogOut(false);
                UserPanel.CallOnBack();
                UserPanel.UnlockBackButton();
            } else {
                IsProceedAfterLoad = false;
                UserPanel.SetProgresString("Try to stop Authorization process");
            }
        }
        #endregion
    }
}
