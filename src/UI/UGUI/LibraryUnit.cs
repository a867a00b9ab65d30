/*
 * Shows one library entry: a localized name, a description, an optional icon and a separator line.
 * SetImage adds at most one icon, which replaces any earlier one, and widens the text's left
 * padding to make room for it.
 */
using Core.Helpers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UI.UGUI
{
    public class LibraryUnit : MonoBehaviour
    {
        public Text nameLabel;
        public Text descriptionLabel;
        public Transform imagePos;
        public Transform imagePos_sub;
        private GameObject image;
        /// <summary>
        /// Looks up UIHandler on the icon's root object only, not its children, and returns null
        /// while no icon exists.
        /// </summary>
        public UIHandler IconHandler
        {
            get
            {
                if (image != null)
                    return image.GetComponent<UIHandler>();
                return null;
            }
        }
        
        public Image subcategory;
        public GameObject line;
        public VerticalLayoutGroup verticalLayoutGroup;
        public int leftTextPaddingWithImage = 230;

        #region public interface

        public void SetName(string name, string sortingName)
        {
            // When sortingName is null or empty, the object is named after the localized name, the
            // same text the label shows.
            gameObject.name = string.IsNullOrEmpty(sortingName) ? Localization.Get(name) : sortingName;
            nameLabel.text = Localization.Get(name);
        }

        public void SetDescription(string description, string itemId = null)
        {
            descriptionLabel.text = UIHelper.GetInventoryItemDescription(description, itemId);
        }

        public void SetImage(GameObject imagePrefab, bool subCategory = false)
        {
            Transform imageTarget = subCategory ? imagePos_sub : imagePos;
            // Any earlier icon is destroyed before the null check, so passing a null prefab just
            // clears the icon.
            if (image != null)
                Destroy(image);

            if (imagePrefab == null)
                return;

            // The padding is set only when an icon is added and is not reset when the icon is
            // cleared.
            verticalLayoutGroup.padding.left = leftTextPaddingWithImage;
            image = UIHelper.AddChild(imageTarget.gameObject, imagePrefab);
            var handler = image.GetComponentInChildren<UIHandler>() != null;
            var button = image.GetComponentInChildren<Button>();
            // Only the first Button found in the icon's hierarchy is made non-interactable.
            if (null != button)
            {
                button.interactable = false;
            }
        }

        public bool ShowLine
        {
            set { line.SetActive(value); }
            get { return line.activeSelf; }
        }

        #endregion
    }
}
