/*
 * A toggle with a localized title whose color follows the toggle state. InitWithTitle resets the
 * toggle to off, and OnToggleValueChanged recolors the title.
 */
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
	public class UICheckMarkOption : MonoBehaviour
	{
		public Color selectedColor;
		public Color unselectedColor;
		public Toggle checkMarkToggle;
		public Text titleLabel;

		private void Awake()
		{
			checkMarkToggle.isOn = false;
		}

		public void InitWithTitle(string title)
		{
			checkMarkToggle.isOn = false;
			titleLabel.text = Localization.Get(title);
			// isOn was just set to false, so this always picks unselectedColor.
			titleLabel.color = checkMarkToggle.isOn ? selectedColor : unselectedColor;
		}

        public void OnToggleValueChanged()
		{
			titleLabel.color = checkMarkToggle.isOn ? selectedColor : unselectedColor;
		}

		public bool IsChecked()
		{
			return checkMarkToggle.isOn;
		}
	}
}
