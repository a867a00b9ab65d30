/*
 * Caches Unity's internet reachability, re-reading it on a real-time timer and showing or hiding
 * the disconnected panel while a menu or the finish board is active. Start registers the static
 * This and launches a coroutine that polls every updateDelay seconds until updateStatus becomes
 * false. GetNetworkReachability returns the cached value, or asks Unity directly when no manager
 * exists.
 */
using System.Collections;
using System.Collections.Generic;
using UI.UGUI;
using UnityEngine;

public class ReachabilityManager : MonoBehaviour
{
	public float updateDelay = 1f;

	Coroutine updateCoroutine = null;
	WaitForSecondsRealtime delay = null;
	NetworkReachability reachabilityStatus;
	bool updateStatus = false;
	
	protected static ReachabilityManager This = null;
	
	public static NetworkReachability GetNetworkReachability()
	{
		
		if (This == null)
		{
			return Application.internetReachability;
		}

		return This.reachabilityStatus;

	}

	public static void SetUpdateStatus(bool status)
	{
		// Needs a started manager, because This is null before Start. Setting false ends the
		// polling loop after its current wait.
		This.updateStatus = status;
	}
	
	void Start ()
	{
		This = this;
		
		updateStatus = true;

		// Built once from updateDelay at Start, so later changes to updateDelay do not alter the
		// polling interval.
		delay = new WaitForSecondsRealtime(updateDelay);

		reachabilityStatus = Application.internetReachability;

		updateCoroutine = StartCoroutine(UpdateReachabilityStatusCoroutine());
	}

	IEnumerator UpdateReachabilityStatusCoroutine()
	{
		while (updateStatus)
		{
			yield return delay;

			reachabilityStatus = Application.internetReachability;
			CheckInternetConnectionLockScreen();
		}
		yield break;
	}

	void OnDestroy()
	{
		if (updateCoroutine != null)
		{
			StopCoroutine(updateCoroutine);
			updateCoroutine = null;
		}

		This = null;
	}

	void CheckInternetConnectionLockScreen()
	{
		if(GameState.AnyMenuState())
		{
			DisconnectedFrontendPanel.Show(reachabilityStatus == NetworkReachability.NotReachable);
		}
		
		if (GameState.ActiveState == GameState.State.FinisBoard)
		{
			DisconnectedFrontendPanel.Show(reachabilityStatus == NetworkReachability.NotReachable);				
		}
		
	}
}
