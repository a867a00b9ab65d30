/*
 * Settings for text whose look scales with an amount: UITextManager.UpdateSettings lerps the
 * inherited fontColor, fontSize and duration between these start and end values by amount /
 * maxDamage, and may randomize speed.
 */
using UnityEngine;

namespace Assets.Scripts.UI.EventText
{
	[System.Serializable]
	public class UICritTextSettings : UITextSettings
	{
		public int startFontSize;
		public int endFontSize;
		public Color startFontColor;
		public Color endFontColor;
		public float startDuration;
		public float endDuration;

		public bool randomizeSpeed;

		/// <summary>
		/// Amount at which the end values are fully reached; Mathf.Lerp clamps, so larger amounts
		/// stay at the end values.
		/// </summary>
		public float maxDamage;

		public UICritTextSettings()
		{
			startFontSize = 28;
			endFontSize = 50;

			startFontColor = Color.white;
			endFontColor = Color.white;

			startDuration = 1.5f;
			endDuration = 3;

			// By default speed x is random between -1 and 1, and y and z stay 1.
			speedStartRandomRange = new Vector3(-1, 1f, 1);
			speedEndRandomRange = new Vector3(1, 1f, 1);

			maxDamage = 200;
		}
	}
}
