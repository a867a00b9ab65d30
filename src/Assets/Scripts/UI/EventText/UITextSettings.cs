/*
 * Per-message-type settings that UIEventText.SetupText copies onto a label, with only x and y of
 * speed used; the two random ranges feed UITextManager.UpdateSettings.
 */
using UnityEngine;

namespace Assets.Scripts.UI.EventText
{
	[System.Serializable]
	public class UITextSettings
	{
		public int fontSize;
		public Color fontColor;
		public bool useGravity;
		public Vector3 speed;
		public Vector2 screenPositionOffset;
		public float duration;
		public float fadeTime = .2f;
		public bool useTextPicPrefab;

		public Vector3 speedStartRandomRange;
		public Vector3 speedEndRandomRange;
	}
}
