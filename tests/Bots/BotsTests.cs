using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Core;
using Core.LoadTestBots;
using Network.Logins;
using Player;
using PlayFab;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests.Bots
{
    /// <summary>The bot build (the client settings' IsLoadTestBot on), with its orchestrator listening on this machine.</summary>
    public class BotsTests
    {
        [Fact]
        public void ABotLogsInWithANewDeviceIdSelectsAHeroJoinsAMatchAndWritesEachStepToItsOrchestrator()
        {
            using (var orchestrator = new UdpClient(new IPEndPoint(IPAddress.Loopback, 8999)))
            {
                BootScenes.Load("--IsLoadTestBot");
                Lobby.Lobby.RunUntil(() => WindowManager.GetLastPanelType() == PanelType.MatchGamePanel);
                // A new player, a bot too, is offered the tutorial's combat match, whose window presses its OK by itself after its time.
                Assert.True(Lobby.Lobby.RunUntil(() => ClientScene.ready && SharedSingletons.Game.InGameUsers.LocalUser?.UserObject != null, 900));
                Assert.True(TutorialManager.IsTutorialInProgress(TutorialType.TutorialCombat));

                // No device id on the command line: the bot made one, logged in with it and told its orchestrator.
                string deviceId = DeviceIdController.GetCurrentDeviceId();
                Assert.Equal(new[] { "status CreateUser", "device " + deviceId, "status SelectCharacter" }, Messages(orchestrator));
                Assert.Equal(deviceId, PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId).Logins[PlayFabBackEnd.LoginKind.AndroidDevice]);
                Assert.Equal("Character-Armorer", PlayFabEquipmentCtrl.SelectedCharacter);
                Assert.Equal(PlayFabCtrl.PlayFabId, MatchServer.Server.Users.Single().PlayFabId);
            }
        }

        [Fact]
        public void ABotThatGetsNoHeroQuitsAfterThreeMinutes()
        {
            BootScenes.Load("--IsLoadTestBot");
            PlayFabBackEnd.Catalogs["5"].RemoveAll(item => item.ItemClass == "character"); // the title has no hero to give
            bool quit = false;
            Action onQuit = () => quit = true;
            Application.quitting += onQuit;
            try
            {
                Assert.False(Lobby.Lobby.RunUntil(() => quit, 178 * 30));
                Assert.True(string.IsNullOrEmpty(PlayFabEquipmentCtrl.SelectedCharacter));
                Assert.True(Lobby.Lobby.RunUntil(() => quit, 4 * 30));
            }
            finally
            {
                Application.quitting -= onQuit;
            }
        }

        /// <summary>The datagrams that the orchestrator got: a message id, the bot's process id, then the status or the device id.</summary>
        private static List<string> Messages(UdpClient orchestrator)
        {
            var messages = new List<string>();
            var from = new IPEndPoint(IPAddress.Any, 0);
            while (orchestrator.Available > 0)
            {
                var reader = new BinaryReader(new MemoryStream(orchestrator.Receive(ref from)));
                byte id = reader.ReadByte();
                Assert.Equal(Process.GetCurrentProcess().Id, reader.ReadInt32());
                messages.Add(id == 0 ? "status " + (LoadTestClientStatus)reader.ReadByte() : id == 2 ? "device " + reader.ReadString() : "request");
            }

            return messages;
        }
    }
}
