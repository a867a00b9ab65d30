/*
 * Places a UI element at the screen projection of a followed transform or a fixed world point,
 * plus a pixel offset, recomputing each frame. The transform takes priority over the point.
 */
using UnityEngine;
using UI.UGUI;





public partial class UITutorialDescription : MonoBehaviour
{
	[System.Serializable]
	public enum Orientation
	{
		leftTop = 0,
		rightTop = 100,	
	}
	
	public Vector2 backSpriteAddSize;
	
	private bool trackWorldPos;
	private Transform targetTransform;
	private Orientation currentOrientation;
		
	
	/// <summary>
	/// Only stores the value; an unchanged orientation returns early.
	/// </summary>
	public void SetOrientation(Orientation or)
	{
		if (currentOrientation == or)
			return;
		
		currentOrientation = or;
	}
	
	public void SetText(string text)
	{
		
	}
	
	public void SetPixelOffcet(Vector3 offcet)
	{
		pixelOffcet = offcet;
		UpdatePos();
	}
	
	public void SetWorldPosition(Vector3 pos)
	{
		trackWorldPos = true;
		this._worldPos = pos;
		
		UpdatePos();
	}	
	
	public void TrackPlayer()
	{
		Debug.LogError( "REMOVEDDD" );
	}
	
	private void Update()
	{
		UpdatePos();
	}	
	
	private void UpdatePos()
	{
		Vector3 pos;
		
		if (targetTransform != null)
		{
			pos = targetTransform.position;
		}
		else if (trackWorldPos)
		{
			pos = _worldPos;
		}
		else
		{
			return;
		}								
		
		Vector3 spos= Camera.main.WorldToScreenPoint(pos);
		
		// The screen-space result is written as localPosition, relative to the parent.
		this.transform.localPosition = spos + pixelOffcet;	
	}
	
	
}
