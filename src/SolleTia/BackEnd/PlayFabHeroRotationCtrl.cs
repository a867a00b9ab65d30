/*
 * Keeps the player's current hero rotation and the server time at which it expires, taking them
 * from the user's read-only data or else from the requireHeroRotation cloud script. Start
 * subscribes to read-only data updates and to logout, and starts a coroutine that checks every 30
 * seconds; both paths call RequireHeroRotation once the stored switch time has passed.
 * RotationState gates the flow: read-only data is processed only while the state is neither Getted
 * nor NotAbleToBeGetted, and the poller acts only in Getted. OnHeroRotationGetted fires after
 * valid stored data and after every cloud-script result, including failed ones, but not after
 * transport errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using JetBrains.Annotations;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public class PlayFabHeroRotationCtrl : MonoBehaviour {
        /// <summary>
        /// Static backing store, so the list is shared by every instance of this component.
        /// </summary>
        [UsedImplicitly] private static List<string> rotationCharacters = new List<string>();
        public List<string> RotationCharacters {
            get { return rotationCharacters;}
            private set { rotationCharacters = value; }
        }
        /// <summary>
        /// DateTime.MinValue after Reset; compared with PlayFabCtrl.ServerTime to decide when a new
        /// rotation is due.
        /// </summary>
        public DateTime TimeToSwitchRotation { get; private set; }
        
        const string RotationReadOnlyKey = "rotationInfo";
        
        public static PlayFabHeroRotationCtrl Instance;
        private RotationState RotationState;

        public Action OnHeroRotationGetted;
        
        /// <summary>
        /// Registers the instance and clears any old rotation before hooking read-only data updates
        /// and logout; the polling coroutine runs on the shared coroutines controller, not on this
        /// component.
        /// </summary>
        [UsedImplicitly]
        void Start() {
            Instance = this;
            Reset();
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
            PlayFabLoginCtrl.onLogOut += Reset;

            SharedSingletons.CoroutinesController.StartSimpleCoroutine(UpdateCoroutine());
        }

        protected void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateReadOnlyData;
            PlayFabLoginCtrl.onLogOut -= Reset;
        }

        private void OnUpdateReadOnlyData()
        {
            
            // Once a rotation is held or known to be unavailable, later read-only data updates are
            // ignored and renewal is left to the poller.
            if (RotationState == RotationState.NotAbleToBeGetted || RotationState == RotationState.Getted)
                return;

            // No stored rotation yet: ask the cloud script, but only from the NotGetted state.
            if (PlayFabUserInfoCtrl.userReadOnlyData == null || !PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(RotationReadOnlyKey))
            {
                if (RotationState == RotationState.NotGetted)
                {
                    RequireHeroRotation();
                }
                return;
            }
            
            var value = HeroRotationInfo.Deserialize(
                PlayFabUserInfoCtrl.userReadOnlyData[RotationReadOnlyKey].Value
                );
			
			RotationCharacters = value.heroes.ToList();
			// The stored value is a millisecond count, such as 906653400000, converted by
			// MathHelper.
			TimeToSwitchRotation = MathHelper.ToDateTimeFromJavaMilliseconds(value.nextRotationTime);
			
			// An expired stored rotation is replaced by asking the server; the state stays as it
			// is and the event waits for the cloud-script reply.
			if (PlayFabCtrl.ServerTime > TimeToSwitchRotation)
			{
				RequireHeroRotation();
				return;
			}
			
			RotationState = RotationState.Getted;
            
            OnHeroRotationGetted?.Invoke();
        }

        private void Reset() {
            RotationCharacters = new List<string>();
            TimeToSwitchRotation = DateTime.MinValue;
            RotationState = RotationState.NotGetted;
        }

        IEnumerator UpdateCoroutine() {
            while (true)
            {
                // Real-time wait, so the interval ignores Time.timeScale.
                yield return new WaitForSecondsRealtime(30);
                if (RotationState == RotationState.Getted)
                {
                    // Skipped while IsInGameState is true. The state stays Getted until a reply
                    // arrives, so an expired rotation is requested again every 30 seconds until a
                    // reply moves TimeToSwitchRotation forward or changes the state.
                    if (!Client.StatusManager.IsInGameState && PlayFabCtrl.ServerTime > TimeToSwitchRotation)
                            RequireHeroRotation();
                }
            }
        }

        void RequireHeroRotation()
        {
            // Players below level 7 get no request and no event.
            if (PlayFabUserInfoCtrl.currentLevel < 7)
                return;
            
            if (!PlayFabLoginCtrl.IsLogged || string.IsNullOrEmpty(PlayFabCtrl.PlayFabId))
            {
                Core.Debug.LogErrorPlayFab($"You try RequireHeroRotation for not ligined user! {PlayFabLoginCtrl.IsLogged} || {PlayFabCtrl.PlayFabId}");
                return;
            }
            
            // Captured so the reply can be dropped if the account changed while the request was in
            // flight.
            var savedPlayFabId = PlayFabCtrl.PlayFabId;
            
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "requireHeroRotation",
                SpecificRevision = 847
            };

            Action<ExecuteCloudScriptResult> OnResult = result =>
            {
                if (result.Error != null)
                {
                    Core.Debug.LogError(result.Error.StackTrace);
                    // The event still fires on a script error so listeners hear back; the state is
                    // unchanged.
                    OnHeroRotationGetted?.Invoke();
                    return;
                }
                
                // A reply that arrives for a different or logged-out account changes nothing but
                // still raises the event.
                if (PlayFabCtrl.PlayFabId != savedPlayFabId || !PlayFabCtrl.IsLogged)
                {
                    Core.Debug.LogErrorPlayFab("RequireHeroRotation skipp update because different PlayFabId");
                    OnHeroRotationGetted?.Invoke();
                    return;
                }

                // FunctionResult is turned into text with ToString and parsed as a JSON
                // dictionary; a missing status key throws KeyNotFoundException inside this
                // callback.
                var jsonResult = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(result.FunctionResult.ToString());

                var status = jsonResult["status"].ToString();
				
				switch(status)
				{
					// No hero is available for rotation; this state stops both read-only
					// processing and polling.
					case "doesntHaveHeroForRotation":
						RotationState = RotationState.NotAbleToBeGetted;
						break;
					// Only the switch time is updated here; RotationCharacters keeps whatever was
					// read before.
					case "alreadyHasRotation":
						RotationState = RotationState.Getted;
						TimeToSwitchRotation = MathHelper.ToDateTimeFromJavaMilliseconds(long.Parse(jsonResult["nextRotationTime"].ToString()));
						break;
					// The info object has the HeroRotationInfo shape, so both the heroes and the
					// time are replaced.
					case "grantNewRotation":
						var newHeroRotationInfo = HeroRotationInfo.Deserialize(jsonResult["info"].ToString());
						RotationCharacters = newHeroRotationInfo.heroes.ToList();
						TimeToSwitchRotation = MathHelper.ToDateTimeFromJavaMilliseconds(newHeroRotationInfo.nextRotationTime);
						RotationState = RotationState.Getted;
						break;
				}
                
                // An unrecognised status changes nothing but still raises the event.
                OnHeroRotationGetted?.Invoke();
            };

            // Transport errors are only logged: the state does not change and the event does not
            // fire.
            Action<PlayFabError> OnError = error =>
            {
                Core.Debug.LogError(error.ErrorMessage);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, OnResult, OnError);
        }

        /// <summary>
        /// Sends the request, subject to the same level and login checks, then sets the switch time
        /// 30 seconds past server time; a later alreadyHasRotation or grantNewRotation reply
        /// overwrites that value.
        /// </summary>
        public void ForceRequireRotation() {
            RequireHeroRotation();
            TimeToSwitchRotation = PlayFabCtrl.ServerTime + TimeSpan.FromSeconds(30);
        }
    }
}
