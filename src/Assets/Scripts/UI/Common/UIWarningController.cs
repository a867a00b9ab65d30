/*
 * Shows timed HUD warnings and kill-streak announcements during a match. Awake picks the scripted
 * message list for the current match type, sets up a pool of warning labels and creates one hidden
 * instance of each announcement prefab. Update shows each scripted message once its time is
 * reached, plays its commentator clip and drops it from the list. ShowAnnouncement posts double
 * kills and unstoppable streaks to the battle chat and plays the large announcement only for the
 * local user. Show pulls a label from the pool unless the tutorial is running.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Chat;
using Assets.Scripts.UI.Patterns;
using Core;
using Core.GameLogic.InGameMessages;
using Core.Network;
using UI.UGUI;
using UnityEngine;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.Common
{
    public class UIWarningController : MonoBehaviour
    {
        [Serializable] public class PredefinedMessage
        {
            /// <summary>
            /// Game time, compared with InGameTime.TotalGameTime, at which the message fires.
            /// </summary>
            public float sessionMessageTime;
            /// <summary>
            /// Seconds the label stays up, passed to UIWarningMessage.Show.
            /// </summary>
            public float showingTime;
            /// <summary>
            /// Localization key, not display text.
            /// </summary>
            public string text;
            public AudioClip clip;
        }
        
        private const string DOUBLEKILL = "hud_doublekill";
        private const string UNSTOPPABLE = "hud_unstoppable";

        [SerializeField]
        private List<PredefinedMessage> capturePointsPredifinedMessages = new List<PredefinedMessage>();
        
        [SerializeField]
        private List<PredefinedMessage> deathMatchPredifinedMessages = new List<PredefinedMessage>();

        /// <summary>
        /// Refers to one of the two serialized lists chosen in Awake; Update removes entries from
        /// that list as they fire, so each message fires at most once.
        /// </summary>
        List<PredefinedMessage> predefinedMessages = new List<PredefinedMessage>();

        [SerializeField]
        private UIWarningMessage textTemplate;
        
        [SerializeField]
        private GameObject doubleKillMessagePrefab;
        
        [SerializeField]
        private GameObject UnstoppableMessagePrefab;
        
        [SerializeField]
        private RectTransform killStriksHolder;
        
        [SerializeField]
        private RectTransform warningsGrid;

        private UIAnnouncementMessage doubleKillMessage;
        private UIAnnouncementMessage UnstoppableMessage;
        
        MonoBehaviourPool<UIWarningMessage> textPool;

        void Awake()
        {
            // Labels are created from textTemplate and placed under warningsGrid.
            textPool = new MonoBehaviourPool<UIWarningMessage>(textTemplate, warningsGrid, 2);

            var type = SharedSingletons.NetworkController.ServerController.CurrentServer.GetMatchType();
            // DeathMatch uses its own list; every other match type uses the capture-points list.
            predefinedMessages = type == Core.Matchmaking.MatchType.DeathMatch ? deathMatchPredifinedMessages : capturePointsPredifinedMessages; 

            var go = Instantiate(doubleKillMessagePrefab, killStriksHolder, false);
            doubleKillMessage = go.GetComponent<UIAnnouncementMessage>();
            // Each announcement instance stays hidden until ShowAnnouncement calls its Show.
            go.SetActive(false);
            
            go = Instantiate(UnstoppableMessagePrefab, killStriksHolder, false);
            UnstoppableMessage = go.GetComponent<UIAnnouncementMessage>();
            go.SetActive(false);
        }

        void Update()
        {
            for (var i = 0; i < predefinedMessages.Count; i++)
            {
                // List order does not matter: every entry that is due fires in the same frame.
                if (predefinedMessages[i].sessionMessageTime <= SharedSingletons.Game.InGameTime.TotalGameTime)
                {
                    var text = Localization.Get(predefinedMessages[i].text, true);
                    
                    Show(text, predefinedMessages[i].showingTime);
                    GuiSoundsController.PlayClip(predefinedMessages[i].clip, GuiSoundsController.Chanel.SpeechCommentator, false, false);
                    // The decrement cancels the loop increment so the entry that shifted into slot
                    // i is checked too. With entries due at 10 s and 30 s at time 12, the first is
                    // removed and index 0 is checked again for the 30 s entry.
                    predefinedMessages.RemoveAt(i);
                    i--;
                }
            }
        }

        public void ShowAnnouncement(short userId, SpecialKillMessageType type, Core.Team team )
        {
            try
            {
                var isLocalUser = SharedSingletons.Game.InGameUsers.LocalUser.UniqueId.Equals(userId);
                var who = SharedSingletons.Game.InGameUsers.Get(userId).InGameUserModel.UserName;
                // Team0 maps to index 0, any other team to 1.
                var teamIndex = team.Equals(Core.Team.Team0) ? 0 : 1;
                
                switch (type)
                {
                    case SpecialKillMessageType.DoubleKill:
                        // The last argument is true when the kill belongs to a user other than the
                        // local one.
                        UIBattleChat.ShowKillNotification(DOUBLEKILL, who, teamIndex, isLocalUser == false);
                        
                        if (isLocalUser)
                        {
                             // Only the local user's own streak gets the large announcement.
                             doubleKillMessage.Show(who);
                        }
                        break;
                    
                    case SpecialKillMessageType.Unstoppable:
                        UIBattleChat.ShowKillNotification(UNSTOPPABLE, who, teamIndex, isLocalUser == false);
                        
                        if (isLocalUser)
                        {
                            UnstoppableMessage.Show(who);
                        }
                        break;
                    
                    default:
                        // Unknown types throw and are handled by the catch below.
                        throw new ArgumentOutOfRangeException(nameof(type), type, null);
                }
            }
            catch (Exception e)
            {
                // Any failure, including one from a user lookup, is logged instead of propagated
                // to the caller.
                Debug.LogErrorUI(e);
            }
        }
        
        public void Show(string message, float time)
        {
            // Messages requested during the tutorial are dropped, not queued.
            if (TutorialManager.TutorialIsActive)
                return;

            textPool.Take().Show(message, time);
        }

    }
}
