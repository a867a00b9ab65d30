/*
 * Client-side scene manager that registers itself as the global Client.ScenesManager while alive.
 * Outside single-player, it moves from the init scene set to the main menu set on Start. Its
 * loading stage hooks report progress to statistics before running the base behaviour.
 */
using System.Collections;

using Core.ScenesManagment;

using JetBrains.Annotations;

using UnityEngine;

namespace Core.ScenesLoading
{
    [System.Serializable]
    public class ScenesManagerClient : ScenesManagerBase
    {
        /// <summary>
        /// Falls back to None when no scene set is active.
        /// </summary>
        public SceneType CurrenSceneType => CurrenScenesSet?.SceneType ?? SceneType.None;

        [UsedImplicitly]
        protected override void Awake()
        {
            base.Awake();
            Client.ScenesManager = this;
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            // Clears the global only if it still points here, so a newer instance registered in
            // its own Awake is not wiped.
            if (Client.ScenesManager == this)
                Client.ScenesManager = null;
        }

        [UsedImplicitly]
        protected void Start()
        {
            if (Client.Settings.GameType == GameType.GameTypes.SinglePlayer)
            {
                Debug.LogErrorSomeMagic("нужна догрузка адитивной сцены. и думаю это надо сделать в базе!");
            }
            else
            {
                if (CurrenScenesSet?.SceneType == SceneType.InitScene)
                    TryStartLoading(GetSet(SceneType.MainMenu));
            }
        }

        protected override IEnumerator OnStartLoadingPart()
        {
            StatisticCtrl.SceneLoadingProgress(CurrenScenesSet.SceneType, "OnStart");
            return base.OnStartLoadingPart();
        }

        protected override IEnumerator OnBeforeCompleteLoadingPart()
        {
            StatisticCtrl.SceneLoadingProgress(CurrenScenesSet.SceneType, "OnComplete");
            return base.OnBeforeCompleteLoadingPart();
        }
    }
}
