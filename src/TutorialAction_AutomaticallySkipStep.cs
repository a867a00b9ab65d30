/*
 * Tutorial action that, once started, waits for any listed transition event to occur by itself,
 * and otherwise sets all of them on a left mouse click or after timeToAutoStop seconds. The
 * component stays disabled, so Update does not run, until StartAction enables it, and it disables
 * itself again when finished.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Actions;

public class TutorialAction_AutomaticallySkipStep : TutorialAction
{
	#region Variables
	[SerializeField] List<TutorialStep.TransitionEvent> eventsToWork = new List<TutorialStep.TransitionEvent>();          //Event to wait for
	[SerializeField] float timeToAutoStop = 5f;		//Delay before automaticallyskip action
	float nextAutoStopTime;
	#endregion

	#region Overwrited methods
	void Awake()
	{
		this.enabled = false;
	}
	
	public override void StartAction()
	{
		this.enabled = true;
		nextAutoStopTime = timeToAutoStop;
	}

	void Update()
	{
		//Check events
		bool isEventOccured = false;
		foreach (TutorialStep.TransitionEvent eventData in eventsToWork)
		{
			if (TutorialEventsCtrl.CheckEventStatus(eventData.eventName, eventData.requiredValue))
			{
				isEventOccured = true;
				break;
			}
		}

		// An event that is already satisfied ends the action without setting anything.
		if (isEventOccured)
		{
			this.enabled = false;
			return;
		}

		//Get skip key down
		if (Input.GetKeyDown(KeyCode.Mouse0))
		{
			ExecuteEvents();
			return;
		}


		//After Delay execute event
		nextAutoStopTime -= Time.deltaTime;
		// With timeToAutoStop at 5 and a steady 60 fps, about 300 frames pass before the events
		// are set.
		if (nextAutoStopTime <= 0)
			ExecuteEvents();
	}

	void ExecuteEvents()
	{
		//Execute event
		foreach (TutorialStep.TransitionEvent eventData in eventsToWork)
		{
			TutorialEventsCtrl.SetEvent(eventData.eventName, eventData.requiredValue);
		}
		//Work is done
		this.enabled = false;		
	}
	#endregion
}
