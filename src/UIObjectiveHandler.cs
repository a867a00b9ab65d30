/*
 * Tracks one tutorial objective. Each frame it checks whether every trueEvents flag is true and
 * every falseEvents flag is false, and times a character-by-character reveal of its text. After
 * FadeDestroy, it asks the tutorial UI to remove it once the delay has passed.
 */
using UnityEngine;
using System.Collections.Generic;
using UI.UGUI;








public class UIObjectiveHandler : MonoBehaviour
{
	[HideInInspector]
	public string uniqueName;
	
	[HideInInspector]
	public List<string> trueEvents = new List<string>();
	[HideInInspector]
	public List<string> falseEvents = new List<string>();
	
	
	public float textShowSpeed = 50f;
	public Color notCompleteColor = Color.black;
	public Color completeColor    = Color.green;
	
	private string text;
	private bool textShowing;
	private float textShowingStartTime;
	
	private bool autoDestroy = false;
	private float autoDestroyStartTime;
	private float autoDestroyTime;
	
	
	public void SetText(string text)
	{		
		this.text = text;
		textShowing = true;
		textShowingStartTime = Time.time;
	}
	
	public void FadeDestroy(float destroyTime)
	{
		autoDestroy = true;
		autoDestroyStartTime = Time.time;
		autoDestroyTime = destroyTime;
	}
	
	private void Start()
	{
		UpdateStatus();
	}
	
	private void Update()
	{
		UpdateStatus();
		
		UpdateTextShow();
		UpdateAutoDestroy();
	}
	
	protected void UpdateTextShow()
	{
		if (!textShowing)
			return;	
		
		float timeSinceStart = Time.time - textShowingStartTime;
		
		// At the default 50 characters per second, a 100-character text finishes after 2 seconds.
		if (Mathf.Clamp((int)(textShowSpeed * timeSinceStart), 0, text.Length) >= text.Length) 
		{
			textShowing = false;
		}
	}
	
	protected void UpdateAutoDestroy()
	{
		if (!autoDestroy)
			return;
		
		if (Time.time - autoDestroyStartTime >= autoDestroyTime)
		{
			// Returns without clearing autoDestroy, so this call repeats every later frame while
			// the component exists.
			NGUITutorialCtrl.RemoveObjective(this);			
			return;
		}		
	}
	
	protected void UpdateStatus()
	{
		bool complete = true;
		
		foreach(string eventName in trueEvents)
		{
			if (!TutorialEventsCtrl.CheckEventStatus(eventName, true))
			{
				complete = false;
				break;
			}
		}
		
		// Flags never set count as unmet in both lists.
		if (complete)
		foreach(string eventName in falseEvents)
		{
			if (!TutorialEventsCtrl.CheckEventStatus(eventName, false))
			{
				complete = false;
				break;
			}
		}
	}
}
