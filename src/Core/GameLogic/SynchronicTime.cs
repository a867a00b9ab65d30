/*
 * Estimates ping and the server clock offset for SynhStatic. On start it registers the reply
 * handler on each new network client, and on connect it resets the base time and pings. It then
 * pings every 0.5 s until sync completes, and every 1 s after that. Each reply sets ping to half
 * the round trip. Example: sent at 10.0 and received at 10.2 gives ping 0.1. A server time of 50.3
 * then gives an offset of 50.3 − 10.1 = 40.2.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Core.Network.UnityNetworkMessages;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Util;

namespace Core.GameLogic
{
	public class SynchronicTime : MonoBehaviour
	{
		private UpdateTimeout synhOffsetTimeUpdater;
		private UpdateTimeout refreshPingUpdater;	
		
		protected void Start()
		{
			// Requires a CustomNetworkManager in the scene; indexing [0] throws if none is found.
			var customNetworkManager = FindObjectsOfType<CustomNetworkManager>()[0];
			customNetworkManager.OnStartNetworkClient += OnStartClient;
			
			SharedSingletons.NetworkController.ConnectionController.OnConnected += OnConnect;
			
			// Handles the case where the connection already exists before Start subscribed to
			// OnConnected.
			if (SharedSingletons.NetworkController.ConnectionController.IsConnected)
			{
				OnConnect();
			}
		}

		protected void OnStartClient(NetworkClient newClient)
		{
			newClient.RegisterHandler(1018, OnReceiveSyncTime);
		}

		protected void OnConnect()
		{
			SynhStatic.InitBaseTime();
			SendPingToServer();
	                
			synhOffsetTimeUpdater = new UpdateTimeout(0.5f);
			synhOffsetTimeUpdater.End();
	                
			refreshPingUpdater = new UpdateTimeout(1f);
		}

		protected void SendPingToServer()
		{
			var msg = new OnTimeSynchMessage();
			msg.ClientTime = Time.unscaledTime;
			
			SharedSingletons.NetworkController.ConnectionController.CurrentConnection?.Send(1018, msg);
		}

		protected void Update()
		{
			if (!SharedSingletons.NetworkController.ConnectionController.IsConnected)
			{
				return;
			}

			if (!SynhStatic.TimeSynhronisedComplete)
			{
				if (synhOffsetTimeUpdater.CheckAndReset())
				{
					SendPingToServer();
				}
			}
			else
			{
				if (refreshPingUpdater.CheckAndReset())
				{
					SendPingToServer();
				}
			}

			SynhStatic.Update();
		}

		private void OnReceiveSyncTime(NetworkMessage msg)
		{
			var synchTime = msg.ReadMessage<OnTimeSynchMessage>();
			// Uses unscaledTime, matching the send stamp, so timeScale changes do not distort the
			// round trip.
			var ping = (Time.unscaledTime - synchTime.ClientTime) * 0.5f;
			
			// Logs when the one-way ping exceeds half the initial resend interval.
			if (synhOffsetTimeUpdater.Timeout / 2 < Math.Abs(ping))
			{
				Debug.Log($"TOO LARGE ping {ping}");
			}
			
			SynhStatic.PutClientPingValue(ping);
			// The offset is the server time minus the client's estimate of its own clock at the
			// moment the server stamped the reply.
			SynhStatic.PutClientTimeOffsetValue(synchTime.ServerTime - (synchTime.ClientTime + ping));
		}
	}
}
