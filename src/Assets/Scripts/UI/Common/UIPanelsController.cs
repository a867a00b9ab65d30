/*
 * Holds prefab references for battle UI panels and creates each panel lazily, the first time its
 * property is read, parented under this controller's object. Later reads return the cached
 * instance. If that instance is destroyed, Unity's overloaded null check makes the next read
 * instantiate a fresh one. The settings panel and user info panel are used straight from their
 * serialized references, with no instantiation.
 */
using Assets.Scripts.UI.ResultScreen;
using JetBrains.Annotations;
using UnityEngine;


namespace Assets.Scripts.UI.Common
{
    public class UIPanelsController : MonoBehaviour
    {
        #region panels setting
        /// <summary>
        /// These fields are prefabs that GetInstance clones, except settingsPanel and
        /// userInfoPanel, which are used as assigned.
        /// </summary>
        [UsedImplicitly, SerializeField]
        private UIFastFinishPanel fastFinishPanel;

        [UsedImplicitly, SerializeField]
        private Assets.Scripts.UI.Options.UIBattleSettingsPanel settingsPanel;

        [SerializeField, UsedImplicitly]
        private global::UI.UGUI.UserInfoPanel userInfoPanel;

        [UsedImplicitly, SerializeField]
        private UIWaitingPanel waitingPanel;

        [UsedImplicitly, SerializeField]
        private FinishResultsMainPanel finishResultsMainPanel;

        [SerializeField, UsedImplicitly]
        private UILinkNotificationWindow linkNotificationWindow;

        [SerializeField, UsedImplicitly]
        private UIReportPlayerWindow reportPlayerWindow;



        #endregion

        /// <summary>
        /// Cached instances, each null until its property is first read.
        /// </summary>
        private FinishResultsMainPanel finishResultsPanelInstance;

        private UIWaitingPanel waitingPanelInstance;

        private UIFastFinishPanel fastFinishInstance;

        private UILinkNotificationWindow linkNotificationWindowInstance;

        private UIReportPlayerWindow reportPlayerWindowInstance;


        #region public api
        public UIFastFinishPanel FastFinishPanel
        {
            get { return GetInstance(ref fastFinishInstance, fastFinishPanel); }
        }


        public UIWaitingPanel WaitingPanel
        {
            get { return GetInstance(ref waitingPanelInstance, waitingPanel); }
        }

        /// <summary>
        /// Returns the serialized reference directly, so unlike the other panels it must already
        /// exist in the scene.
        /// </summary>
        public Options.UIBattleSettingsPanel SettingsPanel
        {
            get { return settingsPanel; }
        }

        public FinishResultsMainPanel FinishGameResultsMainPanel
        {
            get { return GetInstance(ref finishResultsPanelInstance, finishResultsMainPanel); }
        }

        public UILinkNotificationWindow LinkNotificationWindow
        {
            get { return GetInstance(ref linkNotificationWindowInstance, linkNotificationWindow); }
        }

        public UIReportPlayerWindow ReportPlayerWindow
        {
            get { return GetInstance(ref reportPlayerWindowInstance, reportPlayerWindow); }
        }

        #endregion

        /// <summary>
        /// Passing the cache by ref lets one helper fill whichever field the caller names.
        /// worldPositionStays false keeps the prefab's local layout under this object.
        /// </summary>
        private T GetInstance<T>(ref T instance, T prefab) where T : MonoBehaviour
        {
            if (instance == null)
            {
                instance = Instantiate(prefab, gameObject.transform, false);
            }
            return instance;
        }

        /// <summary>
        /// Calls the serialized panel directly, passing name and characterType through unchanged.
        /// </summary>
        public void ShowUserInfoPanel(string name, string characterType)
        {
            userInfoPanel.InitWithPlayerName(name, characterType);
        }
    }
}
