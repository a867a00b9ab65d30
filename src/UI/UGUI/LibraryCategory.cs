/*
 * Holds one category entry in a library list: it keeps a selected flag that recolors its label,
 * names itself from localized text, and forwards clicks to LibraryPanel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class LibraryCategory : MonoBehaviour
    {
        public Color unselectedColor;
        public Color selectedColor;
        public Text  nameLabel;
        
        private bool selection;

        public bool Selection
        {
            get { return selection; }
            set
            {
                selection       = value;
                nameLabel.color = value ? selectedColor : unselectedColor;
            }
        }

        public void SetName(string name, string sortingName)
        {
            // The object name is the sortingName when one is given, and otherwise the same
            // localized text shown on the label.
            gameObject.name = string.IsNullOrEmpty(sortingName) ? Localization.Get(name, true) : sortingName;
            nameLabel.text  = Localization.Get(name, true);
        }

        public void OnClickCategory()
        {
            LibraryPanel.OnClicCategory(this);
        }
    }
}
