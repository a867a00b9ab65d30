using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using Core.Helpers;
using SolleTia.BackEnd;
using UnityEngine;

namespace Core.LoadTestBots
{
    /// <summary>
    /// Sends bot status, device id and match-search requests as UDP datagrams to the orchestrator
    /// on port 8999 of the host that the client settings name, and quits the app if the bot never
    /// selects a character. Every public writer returns at once unless this client runs as a
    /// load-test bot.
    /// </summary>
    public static class LoadTestBotsHandler
    {
        public const int TARGET_FPS = 10;
        /// <summary>
        /// This is the limit CloseAppRoutine checks; InActiveBotAutoDestroyTime is not read by any
        /// shown code.
        /// </summary>
        private const float IN_ACTIVE_BOT_AUTO_DESTROY_TIME = 180; // time in seconds
        private const int TargetPort = 8999;
        private static UdpClient udpServer;
        private const float InActiveBotAutoDestroyTime = 45f;
        private static int pidId;

        public static bool IsLoadTestBot => Client.Settings.IsLoadTestBot;

        public static void InitializeMonitors()
        {
            if (!IsLoadTestBot) return;

            // Runs only for bots, so normal players never get the auto-quit coroutine.
            SharedSingletons.CoroutinesController.StartSimpleCoroutine(CloseAppRoutine()); // автоматически убиваем ботов, если они не смогли запуститься за отведенное время
        }

        public static void InitializeListener()
        {
            if (!IsLoadTestBot) return;

            Debug.Log("Initialize ports listener");
            // Must run before any Write* call: the writers send through udpServer without a null
            // check, and pidId stays 0 until this line runs.
            udpServer = new UdpClient();
            udpServer.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            // The process id goes into every message so the receiver can tell which bot a datagram
            // came from.
            pidId = Process.GetCurrentProcess().Id;
        }

        public static void WriteStatus(LoadTestClientStatus status)
        {
            if (!IsLoadTestBot) return;

            Debug.Log($"Write status = {status}");

            byte[] buffer;

            using (var ms = new MemoryStream())
            {
                using (var writer = new BinaryWriter(ms))
                {
                    // Status layout is 6 bytes: id byte 0, pid as a 4-byte little-endian int, then
                    // the status as one byte. Status values above 255 are cut to their low byte.
                    writer.Write((byte)0); // Status message id -- 0 is status message id
                    writer.Write(pidId); // Getting pid to determine which pid is related to this udp message
                    writer.Write((byte)status); // Enum length is 1 byte
                    buffer = ms.ToArray();
                }
            }

            udpServer.Send(buffer, buffer.Length, Client.Settings.LoadTestOrchestratorHost, TargetPort);
        }

        /// <summary>
        /// Finds the first command-line argument shaped like "name=value" whose name, with dashes
        /// removed and case ignored, is "deviceid". For example "--DeviceId=abc" gives "abc".
        /// Returns an empty string if none matches. Text after a second '=' is dropped.
        /// </summary>
        public static string ReadDeviceId()
        {
            var args = Environment.GetCommandLineArgs();

            foreach (var line in args)
            {
                var splittedLine = line.Split('=');

                if (splittedLine.Length >= 2)
                {
                    var name = splittedLine[0].Contains("-") ? splittedLine[0].Replace("-", "").Trim() : splittedLine[0].Trim();
                    var value = splittedLine[1].Trim();
                    string propertyName = name.ToLower();
                    if (propertyName == "deviceid")
                    {
                        return value;
                    }
                }
            }

            return "";
        }

        public static void WriteDeviceId(string deviceId)
        {
            if (!IsLoadTestBot) return;

            Debug.Log("Write user id = " + deviceId);

            byte[] buffer;

            using (var ms = new MemoryStream())
            {
                using (var writer = new BinaryWriter(ms))
                {
                    writer.Write((byte)2); // write message id into binary data (00000010) -- 2 is device id message id
                    writer.Write(pidId);
                    // BinaryWriter writes the string with a 7-bit-encoded length prefix and then
                    // UTF-8 bytes, so the receiver must read it the same way.
                    writer.Write(deviceId);
                    
                    buffer = ms.ToArray();
                }
            }

            // Send the request to Orchestrator port
            udpServer.Send(buffer, buffer.Length, Client.Settings.LoadTestOrchestratorHost, TargetPort);
        }

        public static void WriteGameSearchRequest()
        {
            if (!IsLoadTestBot) return;

            Debug.Log("Write request");

            byte[] buffer;

            using (var ms = new MemoryStream())
            {
                using (var writer = new BinaryWriter(ms))
                {
                    // Search request is only id byte 1 plus the pid, 5 bytes with no payload.
                    writer.Write((byte)1); // write message id into binary data (00000001)
                    writer.Write(pidId);

                    buffer = ms.ToArray();
                }
            }

            // Send the request to Orchestrator port
            udpServer.Send(buffer, buffer.Length, Client.Settings.LoadTestOrchestratorHost, TargetPort);
        }

        public static void DisableSounds()
        {
            AudioListener.volume = 0;
        }

        
        private static IEnumerator CloseAppRoutine()
        {
            float startTime = Time.unscaledTime;

            while (true)
            {
                // Checks once per real-time second, so Time.timeScale does not slow the timeout.
                yield return new WaitForSecondsRealtime(1);
                // A selected character means startup succeeded and the watchdog stops for good.
                if (!string.IsNullOrEmpty(PlayFabEquipmentCtrl.SelectedCharacter))
                {
                    yield break;
                }

                // After 180 real seconds with no selected character the app quits. In the editor
                // Application.Quit does nothing, so this loop keeps logging every second.
                if (Time.unscaledTime - startTime > IN_ACTIVE_BOT_AUTO_DESTROY_TIME)
                {
                    Debug.LogError("Error while try to start load test bot. Application will be closed!");
                    Application.Quit();
                }
            }
        }
    }
}
