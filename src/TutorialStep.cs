/*
 * One node of a tutorial state machine. StartStep runs its start actions and records the time. The
 * controller then polls UpdateTransitions each frame, which returns the target of the first
 * transition whose delay has elapsed and whose flag requirements all hold, or null to stay on this
 * step.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Actions;


public class TutorialStep : MonoBehaviour
{
	[System.Serializable]
	public class TutorialStepTransition
	{
		public float timeDelay = 0f;
		public string transitionName;
		public TransitionGlobalEvent[] globalEvents;
		public TransitionEvent[] events;
		public TutorialStep targetStep;
		
		/// <summary>
		/// Requires every listed flag to match its required value. A null array would throw here,
		/// and empty arrays let the transition pass on its delay alone.
		/// </summary>
		public bool GetEventsStatus()
		{
			foreach(TransitionGlobalEvent tge in globalEvents)
			{
				TransitionGlobalEvent e = tge;	
				
				if (!TutorialEventsCtrl.CheckEventStatus(e.globalEvents.ToString(), e.requiredValue))
				{					
					return false;
				}
			}			
			
			foreach(TransitionEvent e in events)
			{
				if (!TutorialEventsCtrl.CheckEventStatus(e.eventName, e.requiredValue))
				{
					return false;
				}
			}
			
			return true;
		}
	}
	
	[System.Serializable]
	public struct TransitionEvent
	{
		public string eventName;
		public bool requiredValue;
	}
	
	[System.Serializable]
	public struct TransitionGlobalEvent
	{
		public TutorialEventsCtrl.TutorialGlobalEvents globalEvents;
		public bool requiredValue;
	}
		
	public TutorialStepTransition[] transitions;

	public List<TutorialAction> startActions = new List<TutorialAction>();

	protected float startTime;
	public void StartStep()
	{
		foreach(TutorialAction action in startActions)
		{
			// Each action is wrapped on its own, so a throwing action is logged and the rest still
			// start.
			try
			{
				action.StartAction();
			}
			catch(System.Exception e)
			{
				Debug.LogError(e + System.Environment.NewLine + e.StackTrace);
			}
		}
		
		// Set after the actions, so transition delays count from when they have all been started.
		startTime = Time.time;
	}
	
	public TutorialStep UpdateTransitions()
	{
		// Earlier transitions win when several are ready in the same frame.
		foreach(TutorialStepTransition t in transitions)
		{
			if (Time.time - startTime >= t.timeDelay)
			{
				if (t.GetEventsStatus())
				{
					return t.targetStep;
				}
			}
		}
		
		return null;
	}
	
	public void StopStep()
	{
		
	}
	
	private void Awake()
	{
		
	}
	
	/// <summary>
	/// Cross-checks startActions against the TutorialAction components under this step, logging
	/// children that are not listed and listed actions that are not children.
	/// </summary>
	private void Validate()
	{
		TutorialAction[] allChilds = this.GetComponentsInChildren<TutorialAction>();
		
		foreach(TutorialAction ta in allChilds)
		{
			int i = startActions.IndexOf(ta);
			
			if (i < 0)
			{
				Debug.LogError("FIND unreferenced action: " + ta.name + " in step: " + this.name);
			}
		}
		
		foreach(TutorialAction ta in startActions)
		{			
			bool find = false;
			
			foreach(TutorialAction ta2 in allChilds)
			{
				if (ta == ta2)
				{
					find = true;
				}
			}			
			
			if (!find)
			{
				Debug.LogError("FIND referenced action(BUT NOT CHILD): " + ta.name + " in step: " + this.name);
			}
		}
	}
}
