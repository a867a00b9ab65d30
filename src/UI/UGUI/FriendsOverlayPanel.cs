using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// The friends overlay of the lobby and its player info window. Show hides or shows the whole
    /// overlay; ShowUserInfoPanel opens the info window for a player.
    /// </summary>
    public class FriendsOverlayPanel : MonoBehaviour
    {
        [SerializeField] private GameObject content;
        [SerializeField] private UserInfoPanel userInfoPanel;

        private static FriendsOverlayPanel instance;

        public static bool Show
        {
            get { return instance != null && instance.Content.activeSelf; }
            set
            {
                if (instance != null)
                {
                    instance.Content.SetActive(value);
                }
            }
        }

        public static void ShowUserInfoPanel(string userName, string playfabId)
        {
            if (instance == null || instance.userInfoPanel == null)
            {
                return;
            }
            instance.userInfoPanel.gameObject.SetActive(true);
            instance.userInfoPanel.InitWithPlayfabId(userName, playfabId, null);
        }

        private GameObject Content => content != null ? content : gameObject;

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
