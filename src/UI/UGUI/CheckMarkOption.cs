/*
 * A labelled toggle row that sets a localized title and colours it by the toggle's state; the
 * colour only follows later changes if OnToggleValueChanged is hooked to the toggle.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class CheckMarkOption : MonoBehaviour
    {
        public Color selectedColor;
        public Color unselectedColor;
        public Toggle checkMarkToggle;
        public Text titleText;
        [UsedImplicitly]
        private void Awake()
        {
            checkMarkToggle.isOn = false;
        }

        /// <summary>
        /// Always resets the toggle to unchecked, so the title starts in unselectedColor.
        /// </summary>
        public void InitWithTitle(string title)
        {
            checkMarkToggle.isOn = false;
            titleText.text = Localization.Get(title, true);
            titleText.color = checkMarkToggle.isOn ? selectedColor : unselectedColor;
        }

        public void OnToggleValueChanged()
        {
            titleText.color = checkMarkToggle.isOn ? selectedColor : unselectedColor;
        }

        public bool IsChecked()
        {
            return checkMarkToggle.isOn;
        }
    }
}
