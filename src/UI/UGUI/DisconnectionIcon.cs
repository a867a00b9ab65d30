/*
 * Shows connection status icons. PlayFab login state and chat readiness are drawn as on/off icon
 * pairs whenever their controllers raise change events. Network reachability has no event, so
 * Update polls it every frame and redraws only when it differs from the last value drawn. Start
 * subscribes the handlers and draws the initial state, and OnDestroy removes the same handlers.
 */
using UnityEngine;
namespace UI.UGUI
{
	public class DisconnectionIcon : MonoBehaviour
	{
		public GameObject iconPlayFabOn;
		public GameObject iconPlayFabOff;
		public GameObject iconPhotonOn;
		public GameObject iconPhotonOff;
		public GameObject iconChatOn;
		public GameObject iconChatOff;
		public GameObject iconWifiOn;
		public GameObject iconDataNetOn;
		public GameObject iconNoInet;
	    
		/// <summary>
		/// Reachability value last drawn; Update compares the current value against it so the icons
		/// are rewritten only on a change.
		/// </summary>
		protected NetworkReachability _lastNetwork;

		void Start()
		{
			SolleTia.BackEnd.PlayFabCtrl.onChange += OnPlayFabChange;
			PhotonChatCtrl.onChange              += OnChatChange;

			UpdateNetwork();
			OnPlayFabChange();
			OnPhotonChange();
			OnChatChange();
		}

		void OnDestroy()
		{
			SolleTia.BackEnd.PlayFabCtrl.onChange -= OnPlayFabChange;
			PhotonChatCtrl.onChange              -= OnChatChange;
		}
	    
		void OnPlayFabChange()
		{
			bool isLogged = SolleTia.BackEnd.PlayFabCtrl.IsLogged;
			iconPlayFabOn.SetActive(isLogged);
			iconPlayFabOff.SetActive(!isLogged);
		}

		void OnPhotonChange()
		{
		}

		void OnChatChange()
		{
			bool isReady = PhotonChatCtrl.IsReady();
			iconChatOn.SetActive(isReady);
			iconChatOff.SetActive(!isReady);
		}

		void Update()
		{
			NetworkReachability network = ReachabilityManager.GetNetworkReachability();
			if (_lastNetwork != network)
			{
				UpdateNetwork();
			}
		}

		private void UpdateNetwork()
		{
			_lastNetwork = ReachabilityManager.GetNetworkReachability();

			// All three are cleared first so only the icon matching the switch ends up visible; a
			// value outside the three cases leaves all of them hidden.
			iconWifiOn.SetActive(false);
			iconDataNetOn.SetActive(false);
			iconNoInet.SetActive(false);

			switch (_lastNetwork)
			{
				case NetworkReachability.NotReachable:
					iconNoInet.SetActive(true);
					break;
				case NetworkReachability.ReachableViaCarrierDataNetwork:
					iconDataNetOn.SetActive(true);
					break;
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					iconWifiOn.SetActive(true);
					break;
			}
		}
	}
}
