using Assets.Scripts.UI.Patterns;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Assets.Scripts.UI.Chat
{
    /// <summary>
    /// The battle chat panel: the kill feed and the notification lines (emoticons posted by users,
    /// kill streaks). The static calls do nothing while no panel exists.
    /// </summary>
    public class UIBattleChat : SingletonMonobehaviour<UIBattleChat>
    {
        [SerializeField]
        private UIKillMessage killMessageTemplate;

        [SerializeField]
        private RectTransform killMessagesHolder;

        [SerializeField]
        private int killMessagesInPool = 4;

        [SerializeField]
        private UIKillNotificationMessage notificationTemplate;

        [SerializeField]
        private RectTransform notificationsHolder;

        private MonoBehaviourPool<UIKillMessage> killMessagesPool;

        protected override void Awake()
        {
            base.Awake();
            killMessagesPool = new MonoBehaviourPool<UIKillMessage>(killMessageTemplate, killMessagesHolder, killMessagesInPool);
        }

        /// <summary>
        /// Adds a line "userName: icon"; the line destroys itself after its life time.
        /// </summary>
        public static void ShowKillNotification(string notificationImageId, string userName, int teamId, bool completeBeforeDestroy)
        {
            if (Instance == null)
                return;

            var notification = Instantiate(Instance.notificationTemplate, Instance.notificationsHolder, false);
            notification.gameObject.SetActive(true);
            notification.ShowKillNotification(notificationImageId, userName, teamId, completeBeforeDestroy);
        }

        /// <summary>
        /// Adds a kill feed line; it goes back to the pool once it has faded.
        /// </summary>
        public static void ShowKill(IGameObject killer, IGameObject victim, GameObjectConfig killerConfig)
        {
            if (Instance == null)
                return;

            Instance.killMessagesPool.Take().ShowDeath(killer, victim, killerConfig);
        }
    }
}
