/*
 * Icon for one affector id with a stack count: Show sets the id, sprite and a polarity tint and
 * resets the count to 1, while Stack and Pop only change the count and never touch the icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Healthbars.Affectors
{
	public class UIAffector : MonoBehaviour
	{
		[SerializeField]
		private Color positiveColor = Color.green;

		[SerializeField]
		private Color negativeColor = Color.red;

		[SerializeField]
		private Image icon;

		public string AffectorId { get; private set; }

		public int StackCount { get; private set; }

		public void Show(string affectorId, bool isNegative, Sprite sprite)
		{
			AffectorId = affectorId;
			icon.sprite = sprite;
			icon.color = isNegative ? negativeColor : positiveColor;

			StackCount = 1;
		}

		public void Stack()
		{
			StackCount++;
		}

		public void Pop()
		{
			StackCount--;
		}
	}
}
