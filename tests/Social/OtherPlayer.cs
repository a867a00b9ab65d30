/*
 * Acts as a second game client in the tests: a player created in the back end that calls its
 * cloud-script handlers directly and talks through its own Photon chat client, whose listener
 * callbacks this class implements. Public and private messages from others are collected in
 * Received for tests to inspect. Those messages arrive only while the chat is serviced, so waits
 * should go through this class's RunUntil, which runs frames and services the chat together.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using PlayFab;
using PlayFab.Json;
using UnityEngine;

namespace Game.Tests.Social
{
    /// <summary>
    /// Another player beside the one the start logs in: a back-end player that acts through the
    /// cloud-script handlers and talks through its own chat client, as its game would.
    /// </summary>
    public sealed class OtherPlayer : IChatClientListener
    {
        public readonly PlayFabBackEnd.Player Player;
        public readonly ChatClient Chat;
        public readonly List<PhotonChatCtrl.Message> Received = new List<PhotonChatCtrl.Message>();

        public OtherPlayer(string name)
        {
            Player = PlayFabBackEnd.CreatePlayer();
            Player.DisplayName = name;
            Chat = new ChatClient(this);
        }

        public string Id => Player.PlayFabId;

        /// <summary>Connects the chat with a token from the back end and joins the channel.</summary>
        public void Connect(string channel)
        {
            // Custom authentication with the player's id as username and a back-end-issued Photon
            // token.
            var auth = new AuthenticationValues(Id) { AuthType = CustomAuthenticationType.Custom };
            auth.AddAuthParameter("username", Id);
            auth.AddAuthParameter("token", PlayFabBackEnd.PhotonToken(Player));
            Chat.Connect(ChatSettings.Instance.AppId, "1.1", auth);
            // One service call after Connect, before subscribing to the channel.
            Chat.Service();
            Chat.Subscribe(new[] { channel }, 0);
        }

        /// <summary>What this player's game sends: the game's own message form.</summary>
        public object Message(string text, PhotonChatCtrl.Message.Type type, string info = "")
        {
            return new PhotonChatCtrl.Message(Player.DisplayName, Id, text, info, type).ToFilteredArray();
        }

        public void Tell(string playFabId, string groupEvent)
        {
            // A group event travels as a Group-type message with empty text and the serialized
            // event in its info field.
            Chat.SendPrivateMessage(playFabId, Message("", PhotonChatCtrl.Message.Type.Group, groupEvent));
        }

        public JsonObject Call(string function, object args = null)
        {
            // The arguments are round-tripped through JSON so anonymous objects reach the handler
            // as plain JSON values; null becomes an empty object.
            var call = new PlayFabBackEnd.CloudScriptCall { PlayFabId = Id, Args = JsonWrapper.DeserializeObject<object>(JsonWrapper.SerializeObject(args ?? new { })) };
            return (JsonObject)PlayFabBackEnd.CloudScripts[function](call);
        }

        /// <summary>Runs frames, this player's chat with them, until the condition holds.</summary>
        public bool RunUntil(Func<bool> condition, int frames = 300)
        {
            for (int i = 0; i < frames && !condition(); i++)
            {
                EngineLoop.RunFrame();
                // The chat is serviced after each frame so messages sent by the game during that
                // frame can arrive.
                Chat.Service();
            }

            return condition();
        }

        public void OnGetMessages(string channelName, string[] senders, object[] messages)
        {
            foreach (object message in messages)
            {
                Received.Add(new PhotonChatCtrl.Message(message));
            }
        }

        public void OnPrivateMessage(string sender, object message, string channelName)
        {
            // Photon echoes a private message to its sender's own client, so this player's own
            // Tells are not recorded.
            if (sender != Id)
            {
                Received.Add(new PhotonChatCtrl.Message(message));
            }
        }

        /// <summary>
        /// The remaining callbacks are required by IChatClientListener and do nothing here.
        /// </summary>
        public void DebugReturn(DebugLevel level, string message)
        {
        }

        public void OnDisconnected()
        {
        }

        public void OnConnected()
        {
        }

        public void OnChatStateChange(ChatState state)
        {
        }

        public void OnSubscribed(string[] channels, bool[] results)
        {
        }

        public void OnUnsubscribed(string[] channels)
        {
        }

        public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
        {
        }
    }
}
