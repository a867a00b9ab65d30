/*
 * On load, switches logos and video buttons between the Russian build and all other builds. Button
 * presses either pop the panel or open one of two fixed social pages.
 */
using UnityEngine;

namespace UI.UGUI
{
    public class SocialBoardPanel : MonoBehaviour
    {
        public GameObject vklogoObject;
        public GameObject facebookLogoObject;
        public GameObject vkSecondarylogoObject;
        public GameObject facebookSecondaryLogoObject;
        public GameObject youtubeRuButtonObject;
        public GameObject youtubeDefaultButtonObject;
        private static string FACEBOOK_URL = "https://www.facebook.com/example.shooter";
        private static string VK_SOLLETIA_GROUP_URL = "https://vk.com/example_moba";
        private void Awake()
        {
            // Each of the three object pairs is toggled in opposite directions, so exactly one
            // object of each pair is active in any build.
            bool isRussianBuild = SettingsCtrl.CurrentBuildConfiguration() == SettingsCtrl.BuildConfiguration.RussianBuild;
            vklogoObject.SetActive(isRussianBuild);
            facebookLogoObject.SetActive(!isRussianBuild);
            vkSecondarylogoObject.SetActive(!isRussianBuild);
            facebookSecondaryLogoObject.SetActive(isRussianBuild);
            youtubeRuButtonObject.SetActive(isRussianBuild);
            youtubeDefaultButtonObject.SetActive(!isRussianBuild);
        }

        public void OnPressBackButton()
        {
            WindowManager.PopCurrentPanel();
        }

        public void OnPressSocialButton()
        {
            // Opens FACEBOOK_URL whatever the build configuration.
            Application.OpenURL(FACEBOOK_URL);
        }

        public void OnPressSocialSecondaryButton()
        {
            // Opens VK_SOLLETIA_GROUP_URL whatever the build configuration.
            Application.OpenURL(VK_SOLLETIA_GROUP_URL);
        }
    }
}
