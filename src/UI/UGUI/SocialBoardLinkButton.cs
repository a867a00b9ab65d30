/*
 * Opens redirectUrl through the platform when pressed; an empty or missing URL does nothing.
 */
using UnityEngine;

namespace UI.UGUI
{
    public class SocialBoardLinkButton : MonoBehaviour 
    {
        public string redirectUrl;

        public void onLinkPressed()
        {
            if(!string.IsNullOrEmpty(redirectUrl))
                Application.OpenURL(redirectUrl);
        }
    }
}
