/*
 * Shows the player's name and level in a panel and keeps them current through static events from
 * the PlayFab controllers. Awake subscribes, registers the static instance and fills both texts
 * from the current values. OnDestroy unsubscribes and clears the instance. Show toggles the panel
 * and does nothing when no instance is alive.
 */
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class UserInfoDisplay : MonoBehaviour
    {
        private static UserInfoDisplay instance;

        [SerializeField] private GameObject panel;

        [SerializeField] private Text nameText;
        [SerializeField] private Text levelValueText;

        public static void Show(bool value)
        {
            instance?.panel.SetActive(value);
        }

        private void Awake()
        {
            // These handlers are removed in OnDestroy so the static events stop calling this
            // component once it is destroyed.
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
            PlayFabUserNameCtrl.onChangeName += OnChangeName;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            instance = this;

            SetBasicInfo();
        }

        private void OnDestroy()
        {
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateReadOnlyData;
            PlayFabUserNameCtrl.onChangeName -= OnChangeName;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            instance = null;
        }

        private void OnLogOut()
        {
            // Logging out blanks both texts until new data arrives.
            nameText.text = "";
            levelValueText.text = "";
        }

        private void OnChangeName(string changedName)
        {
            nameText.text = changedName;
        }

        private void OnUpdateReadOnlyData()
        {
            // The stored level is shown plus one, so a currentLevel of 0 displays as 1.
            levelValueText.text = (PlayFabUserInfoCtrl.currentLevel + 1).ToString();
        }

        private void SetBasicInfo()
        {
            nameText.text = PlayFabCtrl.UserName;
            levelValueText.text = (PlayFabUserInfoCtrl.currentLevel + 1).ToString();
        }
    }
}
