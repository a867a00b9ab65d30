/*
 * Shows a teacher message. SetText enables the component, fades its alpha tweener in and starts a
 * character reveal; Update fades it out and disables it once the hide time passes. Timing uses
 * unscaled time, so pausing through timeScale stops neither the reveal nor the countdown.
 */
using UnityEngine;
using UI.UGUI;















public class UITeacherHandler : MonoBehaviour
{
	public float textShowSpeed = 50f;
	public Color notCompleteColor = Color.black;
	public Color completeColor    = Color.green;
	
	private string text;
	private bool textShowing;
	private float textShowingStartTime;
	
	private int savedFontSize;	
	
	private float hideTime;
	
	
	public void SetText(string text, float duration)
	{
		base.enabled = true;
		this.gameObject.GetComponent<AlphaTweenerReplace>().SetParameters(0.5f, 0f, 1f, false);
		this.gameObject.GetComponent<AlphaTweenerReplace>().Tween();
				
		this.text = text;
		textShowing = true;
		textShowingStartTime = Time.unscaledTime;
		
		// For example, a call at unscaled time 10 with duration 3 hides the message at 13.
		hideTime = Time.unscaledTime + duration;
	}
	
	public void SetText(string text)
	{
		base.enabled = true;
		this.gameObject.GetComponent<AlphaTweenerReplace>().SetParameters(0.5f, 0f, 1f, false);
		this.gameObject.GetComponent<AlphaTweenerReplace>().Tween();
				
		this.text = text;
		textShowing = true;
		textShowingStartTime = Time.unscaledTime;
		
		// float.MaxValue keeps the message up until ClearMessage is called.
		hideTime = float.MaxValue;
	}
	
	private void Awake()
	{
		
	}	
	
	private void Update()
	{	
		UpdateTextShow();		
		UpdateHide();
	}
	
	protected void UpdateTextShow()
	{
		if (!textShowing)
			return;
		
		float timeSinceStart = Time.unscaledTime - textShowingStartTime;
		
		if (Mathf.Clamp((int)(textShowSpeed * timeSinceStart), 0, text.Length) >= text.Length) 
		{
			textShowing = false;
		}
	}
	
	private void UpdateHide()
	{
		if (Time.unscaledTime >= hideTime)
		{
			this.gameObject.GetComponent<AlphaTweenerReplace>().SetParameters(0.5f, 1f, 0f, false);
			this.gameObject.GetComponent<AlphaTweenerReplace>().Tween();
			
			// Disabling stops Update, so the fade-out is triggered once rather than every frame.
			base.enabled = false;
		}
	}
	
	public void ClearMessage()
	{
		this.gameObject.GetComponent<AlphaTweenerReplace>().SetParameters(0.5f, 1f, 0f, false);
		this.gameObject.GetComponent<AlphaTweenerReplace>().Tween();
		
		base.enabled = false;
	}
}
