/*
 * Sword weapon reminder. Activate hides this object when the player's level exceeds maxLevelToShow
 * or the current gun has index 0 in the equipment's weapon list. Otherwise it shows the object and
 * registers it with InGameAssistantsController, which then calls UpdateWeaponButton. A true call
 * shows the reminder once updateDelay has passed since activation or the last false call. A false
 * call hides the reminder and restarts that delay.
 */
using Core.GameLogic.Guns;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using Tutorial.UGUI;
using UnityEngine;

namespace InGameTutorialsAssistants
{
    
    [UsedImplicitly]
    public class SwordWeaponAssistant : MonoBehaviour
    {
        #region ConfigElements
        [SerializeField] private GameObject cloudObject;
        [SerializeField] private GameObject reminderObject;
        [SerializeField] private float updateDelay = 15;

        /// <summary>
        /// Overwritten with Time.time + updateDelay by Activate and by every false
        /// UpdateWeaponButton call.
        /// </summary>
        private float nextUpdateTime = 120;
        [SerializeField] private int maxLevelToShow = 200;
        #endregion
        
        public void Activate(GunConfig currentGun)
        {
            if (PlayFabUserInfoCtrl.currentLevel > maxLevelToShow)
            {
                gameObject.SetActive(false);
                return;
            }

                
            if (UGUIEquipHandler.Instance.EquipmentController.WeaponController.GetGunIndex(currentGun) == 0)
            {
                Deactivate();
                return;
            }

            nextUpdateTime = Time.time + updateDelay;
            gameObject.SetActive(true);
            InGameAssistantsController.RegisterSwordAssistant(this);

        }


        public void UpdateWeaponButton(bool state)
        {
            if (!state)
            {
                // The reminder and cloud are hidden together, keyed on the reminder's own state.
                if (reminderObject.activeSelf)
                {
                    reminderObject.SetActive(false);
                    cloudObject.SetActive(false);
                }


                nextUpdateTime = Time.time + updateDelay;
                return;
            }

            if (nextUpdateTime < Time.time && !reminderObject.activeSelf)
            {
                reminderObject.SetActive(true);
                // The cloud accompanies the reminder only while AllowShowCloud is set. Clearing it
                // means later reminders appear without the cloud.
                cloudObject.SetActive(InGameAssistantsController.AllowShowCloud);
                InGameAssistantsController.AllowShowCloud = false;

            }
            
            
            
        }

        public void Deactivate()
        {
            reminderObject.SetActive(false);
            gameObject.SetActive(false);
            cloudObject.SetActive(false);
            InGameAssistantsController.DeregisterSwordAssistant(this);
        }
    }
}
