/*
 * Shows and hides a popup by toggling its own GameObject; showing also tells the serialized
 * premium panel to display, while hiding leaves that panel untouched.
 */
using UnityEngine;

namespace UI.UGUI
{
    public class PremiumPopupWindow : MonoBehaviour
    {
        #region Serialize fields

        [SerializeField]
        private PremiumInfoPanel premiumPanel;

        #endregion

        #region Public methods

        public void ShowWindow()
        {
            gameObject.SetActive(true);
            premiumPanel.ShowPremiumPanel();
        }

        public void HideWindow()
        {
            gameObject.SetActive(false);
        }
        #endregion
    }
}
