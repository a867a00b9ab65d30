using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Information about the selected character. Shown over the lobby with a back button, or
    /// embedded in the character selection without one.
    /// </summary>
    public class CharacterInfoPanel : MonoBehaviour
    {
        [SerializeField] private GameObject backButton;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void HideBackButton()
        {
            if (backButton != null)
            {
                backButton.SetActive(false);
            }
        }
    }
}
