/*
 * Runs the change-name tab. Initialize picks the free or priced display from the change count, and
 * edits pass through PlayFabUtilities.ClearOutName. The button validates the cleaned name, checks
 * the price against the "MO" currency, then calls PlayFabUserNameCtrl.ChangeDisplayName. While
 * that request runs, the progress animation shows and the button is disabled. ChangeNameCallback
 * restores both, and on success it switches the tab to the priced display once the info window is
 * closed.
 */
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ChangeNameTabPanel : MonoBehaviour
    {
        [SerializeField]
        [Header("UI")]
        protected InputField userNameInput;
        [SerializeField]
        protected GameObject progressAnimation;
        [SerializeField]
        protected Button changeNameButton;
        
        /// <summary>
        /// Container object for billing info (price label, price sprite)
        /// </summary>
        [SerializeField]
        protected GameObject priceInfoHolder;
        [SerializeField]
        protected Text priceLabel;
        /// <summary>
        /// Free price label
        /// </summary>
        [SerializeField]
        protected GameObject freePriceLabel;

        /// <summary>
        /// Bounds are inclusive and apply to the cleaned name, so 3 and 20 characters pass while 2
        /// or 21 fail in ValidateName.
        /// </summary>
        private static int MAXIMUM_NAME_LENGTH = 20;
        private static int MINIMUM_NAME_LENGTH = 3;

        public void Initialize()
        {
            // A count of zero means no change has been made yet, so the first change is shown as
            // free.
            var displayFreeChange = PlayFabUserNameCtrl.ChangeNameCount == 0;
            ConfigureUI(displayFreeChange);
        }
        
        public void OnNameFieldChange()
        {
            userNameInput.text = PlayFabUtilities.ClearOutName(this.userNameInput.text);
        }

        public void OnPressChangeNameButton()
        {
            // The field text is cleaned again here, so validation and the request both use the
            // same string.
            var nameText = PlayFabUtilities.ClearOutName(this.userNameInput.text);
            if (ValidateName(nameText))
            {
                // int.Parse throws if the title data value for "changeNamePrice" is not an integer
                // string.
                var changePrice = int.Parse(PlayFabTitleDataCtrl.GetTitleDataValue("changeNamePrice"));
                var moneyCount = PlayFabUserInfoCtrl.GetCurrency("MO");

                // Example: with a price of 100 and 80 currency, this passes only while
                // ChangeNameCount is 0; after the first change, 100 or more is needed.
                if (PlayFabUserNameCtrl.ChangeNameCount == 0 || changePrice <= moneyCount)
                {
                    this.progressAnimation.SetActive(true);
                    this.changeNameButton.interactable = false;
                    PlayFabUserNameCtrl.ChangeDisplayName(nameText, ChangeNameCallback);
                }
                else
                {
                    NotificationViewManager.ShowErrorWindow(Localization.Get("change_name_not_enough_bills", true));
                }
            }
        }
        
        protected void ChangeNameCallback(bool result, string ErrorMessage, bool ignoreShowAlert = false)
        {
            progressAnimation.SetActive(false);
            changeNameButton.interactable = true;
            
            if (result)
            {
                NotificationViewManager.ShowInfoWindow(Localization.Get("change_name_success", true), null, (alertResult) =>
                {
                    // After a successful change the next one is paid, so the free label is hidden
                    // and the price is shown.
                    ConfigureUI(false);
                });
            }
            else
            {
                NotificationViewManager.ShowErrorWindow(ErrorMessage);
            }
        }
        
        private bool ValidateName(string name)
        {
            // String.Equals is exact and case-sensitive, so a name that differs only in case
            // counts as a new name.
            if (PlayFabCtrl.UserName.Equals(name))
            {
                NotificationViewManager.ShowInfoWindow(Localization.Get("change_name_same_name", true));
                return false;
            }
            if(name.Length < MINIMUM_NAME_LENGTH || name.Length > MAXIMUM_NAME_LENGTH)
            {
                NotificationViewManager.ShowInfoWindow(Localization.Get("change_name_wrong_length", true));
                return false;
            }
            
            return true;
        }

        private void ConfigureUI(bool freeChangeAvailable)
        {
            this.progressAnimation.SetActive(false);
            this.changeNameButton.interactable = true;
                    
            // configure price info/free label
            this.priceLabel.text = PlayFabTitleDataCtrl.GetTitleDataValue("changeNamePrice");
            // Exactly one of the free label and the price holder is visible after this.
            this.freePriceLabel.SetActive(freeChangeAvailable);
            this.priceInfoHolder.SetActive(!freeChangeAvailable);
        }
    }
}
