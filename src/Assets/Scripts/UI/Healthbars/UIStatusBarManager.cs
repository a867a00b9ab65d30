/*
 * Creates and tracks pooled status bars for players and capturable objects. Awake builds one pool
 * per bar type from a prefab, parented to this transform, with a serialized initial size. Player
 * bars are recorded per health aspect in statusBarByOwner, which the cast-bar and remove methods
 * use to find them. Point bars are recorded per capturable aspect, while bridge and water bottle
 * bars are only taken from their pools and initialised.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Patterns;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Aspects.HealthAspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Assets.Scripts.UI.Healthbars
{
    public class UIStatusBarManager : MonoBehaviour
    {
        [SerializeField]
        private int playerStatusBarsCount = 6;

        [SerializeField]
        private int reinforcementStatusBarsCount = 30;

        [SerializeField]
        private int capturablePointStatusBarsCount = 7;

        [SerializeField]
        private int captureBridgesStatusBarsCount = 4;

        [SerializeField]
        private int captureWaterBottlesStatusBarsCount = 5;

        [SerializeField]
        private Canvas canvas;

        [SerializeField]
        private UIPlayerStatusBarElement playerStatusBar;

        [SerializeField]
        private UICapturablePointStatusBar capturablePointStatusBar;

        [SerializeField]
        private UICapturableBridgeStatusBar capturableBridgeStatusBar;

        [SerializeField]
        private UICapturableWaterBottleStatusBar capturableWaterBottleStatusBar;

        /// <summary>
        /// Filled only by AddCapturablePointStatusBar and read by GetCapturablePointStatusBar.
        /// </summary>
        private Dictionary<ICapturableAspect, UICapturablePointStatusBar> pointsStatusBars = new Dictionary<ICapturableAspect, UICapturablePointStatusBar>();

        /// <summary>
        /// Keyed by health aspect; only AddPlayerStatusBar adds entries, so the values are player
        /// bars.
        /// </summary>
        private Dictionary<MonoBehaviour, MonoBehaviour> statusBarByOwner = new Dictionary<MonoBehaviour, MonoBehaviour>();

        private MonoBehaviourPool<UIPlayerStatusBarElement> playerStatusBars;
        private MonoBehaviourPool<UICapturablePointStatusBar> capturablePointStatusBars;
        private MonoBehaviourPool<UICapturableBridgeStatusBar> capturableBridgesStatusBars;
        private MonoBehaviourPool<UICapturableWaterBottleStatusBar> capturableWaterBottlesStatusBars;

        /// <summary>
        /// Returns null for a point that has no bar instead of throwing.
        /// </summary>
        public UICapturablePointStatusBar GetCapturablePointStatusBar(ICapturableAspect pointAspect)
        {
            if (!pointsStatusBars.ContainsKey(pointAspect))
            {
                return null;
            }

            return pointsStatusBars[pointAspect];
        }

        /// <summary>
        /// The pools must exist before any Add method runs, so the callers rely on Awake having run
        /// first.
        /// </summary>
        private void Awake()
        {
            playerStatusBars = new MonoBehaviourPool<UIPlayerStatusBarElement>(playerStatusBar, transform, playerStatusBarsCount);
            capturablePointStatusBars = new MonoBehaviourPool<UICapturablePointStatusBar>(capturablePointStatusBar, transform, capturablePointStatusBarsCount);
            capturableBridgesStatusBars = new MonoBehaviourPool<UICapturableBridgeStatusBar>(capturableBridgeStatusBar, transform, captureBridgesStatusBarsCount);
            capturableWaterBottlesStatusBars = new MonoBehaviourPool<UICapturableWaterBottleStatusBar>(capturableWaterBottleStatusBar, transform, captureWaterBottlesStatusBarsCount);
        }

        public void AddCapturableBridgeStatusBar(ICapturableAspect bridgeAspect)
        {
            var newStatusBar = capturableBridgesStatusBars.Take();
            // Bridge bars are not recorded, so this manager has no lookup or removal for them.
            newStatusBar.Initialize(bridgeAspect, canvas);
        }

        /// <summary>
        /// Dictionary.Add throws if the same point is added twice, and by then a bar has already
        /// been taken from the pool.
        /// </summary>
        public void AddCapturablePointStatusBar(ICapturableAspect pointAspect)
        {
            var newStatusBar = capturablePointStatusBars.Take();
            newStatusBar.Initialize(pointAspect, canvas);
            pointsStatusBars.Add(pointAspect, newStatusBar);
        }

        public void AddCapturableWaterBottleStatusBar(IWaterBottleAspect waterBottleAspect)
        {
            var newStatusBar = capturableWaterBottlesStatusBars.Take();
            newStatusBar.Initialize(waterBottleAspect, canvas);
        }

        /// <summary>
        /// Keeps at most one bar per health aspect: an existing bar for the same aspect is returned
        /// to the pool before a new one is taken.
        /// </summary>
        public UIPlayerStatusBarElement AddPlayerStatusBar(HealthAspect healthAspect, HealthVisualAspectConfig healthVisualConfig)
        {
            if (statusBarByOwner.ContainsKey(healthAspect))
            {
                Debug.Log("Alarm FIXED! (error while trying get status bar!!!)");
                RemoveStatusBar(healthAspect);
            }

            var newStatusBar = playerStatusBars.Take();
            newStatusBar.Initialize(healthAspect, canvas, healthVisualConfig);
            statusBarByOwner.Add(healthAspect, newStatusBar);

            return newStatusBar;
        }

        public void ShowPlayerCastBar(HealthAspect healthAspect, float time)
        {
            if (!statusBarByOwner.ContainsKey(healthAspect))
            {
                return;
            }

            // The as cast gives null for an entry that is not a player bar, and that entry is
            // skipped.
            var healthBar = statusBarByOwner[healthAspect] as UIPlayerStatusBarElement;
            if (healthBar != null)
            {
                healthBar.ShowCastBar(time);
            }
        }

        public void HidePlayerCastBar(HealthAspect healthAspect)
        {
            if (!statusBarByOwner.ContainsKey(healthAspect))
            {
                return;
            }

            var healthBar = statusBarByOwner[healthAspect] as UIPlayerStatusBarElement;
            if (healthBar != null)
            {
                healthBar.HideCastBar();
            }
        }

        /// <summary>
        /// Returns a player bar to its pool and forgets the owner. Unknown aspects are ignored, and
        /// an entry of another type is logged as an error but still removed.
        /// </summary>
        public void RemoveStatusBar(HealthAspect health)
        {
            if (!statusBarByOwner.ContainsKey(health))
            {
                return;
            }

            var statusBar = statusBarByOwner[health];
            if (statusBar is UIPlayerStatusBarElement)
            {
                playerStatusBars.Release(statusBar as UIPlayerStatusBarElement);
            }
            else
            {
                Debug.LogError("REMOVED");
            }

            statusBarByOwner.Remove(health);
        }
    }
}
