/*
 * Turns physics trigger contacts, and optionally on-screen proximity, into tutorial flags.
 * Entering sets the flag named eventName true and leaving sets it false; collider contacts also
 * start the matching action list. Players, objects tagged Wolf and objects tagged Tower each have
 * their own detection switch.
 */
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Actions;


public class TutorialTriger : MonoBehaviour
{
	public string eventName;
	
	public bool detectPlayer = true;
	public string detectOnlyPlayerName;
	public bool detectOnlyLocalPlayer;
	public bool detectMonsters;
	public bool detectTowers;
	public bool detectCamera;
	
	public float maxCameraRelativeDist = 0.2f;
	
	public bool reactOnEnter = true;
	public bool reactOnLeave = true;
	
	public TutorialAction[] actionsOnEnter;
	public TutorialAction[] actionsOnLeave;
	
	private void Update()
	{
		if (!detectCamera)
			return;
		
		// Viewport coordinates run from 0 to 1, so subtracting 0.5 centres them. With the default
		// 0.2, a point at viewport (0.6, 0.6) lies about 0.14 from centre and counts as inside.
		Vector3 viewportPos = Camera.main.WorldToViewportPoint(this.transform.position);
		viewportPos.x -= 0.5f;
		viewportPos.y -= 0.5f;
		viewportPos.z = 0f;
		
		// The camera path only writes the flag, every frame; it starts no actions.
		if (viewportPos.magnitude > maxCameraRelativeDist)
		{
			if (reactOnLeave)
			{
				TutorialEventsCtrl.SetEvent(eventName, false);
			}
		}
		else if (reactOnEnter)
		{
			TutorialEventsCtrl.SetEvent(eventName, true);
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if (!reactOnEnter)
			return;
		
		if (IsPlayer(other.gameObject))
		{
			TutorialEventsCtrl.SetEvent(eventName, true);
			OnActions(true);
		}
		
		if (detectMonsters && other.gameObject.tag == "Wolf")
		{
			TutorialEventsCtrl.SetEvent(eventName, true);
			OnActions(true);
		}
		
		if (detectTowers && other.gameObject.tag == "Tower")
		{
			TutorialEventsCtrl.SetEvent(eventName, true);
			OnActions(true);
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if (!reactOnLeave)
			return;
		
		if (IsPlayer(other.gameObject))
		{
			TutorialEventsCtrl.SetEvent(eventName, false);
			OnActions(false);
		}
		
		if (detectMonsters && other.gameObject.tag == "Wolf")
		{
			TutorialEventsCtrl.SetEvent(eventName, false);
			OnActions(false);
		}
		
		if (detectTowers && other.gameObject.tag == "Tower")
		{
			TutorialEventsCtrl.SetEvent(eventName, false);
			OnActions(false);
		}
	}
	
	private bool IsPlayer(GameObject obj)
	{
		if (!detectPlayer || obj.tag != "Player")
			return false;
		
		if (!string.IsNullOrEmpty(detectOnlyPlayerName))
		{
			Debug.LogError( "REMOVEDDD" );
			return false;
		}
		
		Debug.LogError( "REMOVEDDD" );
		return !detectOnlyLocalPlayer;
	}
	
	/// <summary>
	/// A null list is skipped, but a null element inside a list would throw.
	/// </summary>
	private void OnActions(bool value)
	{
		if (value)
		{
			if (actionsOnEnter != null)
			{
				foreach(TutorialAction action in actionsOnEnter)
				{
					action.StartAction();
				}
			}
		}
		else if (actionsOnLeave != null)
		{
			foreach(TutorialAction action in actionsOnLeave)
			{
				action.StartAction();
			}
		}
	}
}
