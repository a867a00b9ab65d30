/*
 * Keeps title data and a server-clock offset up to date while this component exists. Awake starts
 * a loop that refreshes both every fifteen minutes while a player is logged in. Separately, the
 * server time is fetched each time basic PlayFab data finishes loading.
 */
using System;
using JetBrains.Annotations;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public class PlayFabAutoUpdateCtrl : MonoBehaviour
    {
        #region FIELDS

        protected const float AUTO_UPDATE_DELAY = 900f; // 15 min

        protected Coroutine autoUpdateCoroutine;

        #endregion

        /// <summary>
        /// Stays false until the first successful time reply, so CorrectorSpan has no meaning
        /// before then.
        /// </summary>
        public static bool ServerTimeGeted { get; protected set; }

        public static TimeSpan CorrectorSpan { get; protected set; }

        #region UNITY

        [UsedImplicitly]
        protected void Awake()
        {
            StartAutoUpdate();
            PlayFabCtrl.onLoadBasic += OnLoadBasic;
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            PlayFabCtrl.onLoadBasic -= OnLoadBasic;
        }
        #endregion

        #region EVENTS: PLAYFAB

        protected void OnLoadBasic()
        {
			UpdateServerTime();
        }
        #endregion

        #region COROUTINE

        protected void StartAutoUpdate()
        {
            // Stopping any earlier loop first means at most one loop runs per component instance.
            if (autoUpdateCoroutine != null)
            {
                StopCoroutine(autoUpdateCoroutine);
                autoUpdateCoroutine = null;
            }

            autoUpdateCoroutine = StartCoroutine(AutoUpdateCoroutine());
        }

        protected System.Collections.IEnumerator AutoUpdateCoroutine()
        {
            while (true)
            {
                // The wait comes before the first refresh, so the loop does nothing for its first
                // fifteen minutes; the load event supplies the first server time.
                yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(AUTO_UPDATE_DELAY));
                
                if(PlayFabCtrl.IsLogged)
                {
                    PlayFabTitleDataCtrl.UpdateTitleData(null);
                    UpdateServerTime();
                    yield return null;
                }
            }
        }
        
        protected void UpdateServerTime()
        {
            Action<GetTimeResult> onSuccessAction = (result =>
            {
                // Offset to add to the local UTC clock to approximate server time: a server
                // 12:00:05 against a local 12:00:00 gives +5 seconds. Local time is read when the
                // reply arrives, so network delay is folded into the offset.
                CorrectorSpan = result.Time - DateTime.UtcNow;
                ServerTimeGeted = true;
            });

            Action<PlayFabError> errorCallBack = (error) => { PlayFabErrorCtrl.onError(error); };

            PlayFabClientAPI.GetTime(new GetTimeRequest(), onSuccessAction, errorCallBack);
        }

        #endregion
    }
}
