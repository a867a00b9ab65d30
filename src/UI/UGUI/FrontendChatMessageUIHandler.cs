/*
 * Shows one chat message in a Unity UI row. For personalized messages it sets the sender name on
 * both name labels, shows the friend variant when that name matches a friend, and rebuilds the
 * text and flags from the censored and uncensored strings. It then colors the name with legendary
 * taking precedence over premium. Other message types only set the censored text. Tapping the name
 * opens the sender's info panel and finishes the chat-name tutorial.
 */
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class FrontendChatMessageUIHandler : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        protected Text layoutMessageLabel;

        [SerializeField]
        protected Text messageLabel;

        [SerializeField]
        protected Text nameLabel;


        [SerializeField]
        protected Text friendNameLabel;
        
        [SerializeField]
        protected GameObject friendIndicator;
        

        [SerializeField]
        protected Color premiumNameColor = Color.white;

        [SerializeField]
        protected Color legendaryNameColor = Color.white;

        private string playfabId;
        #endregion

        #region Interface
        public void SetMessage(PhotonChatCtrl.Message msg, string correctedName)
        {
            if (msg.type == PhotonChatCtrl.Message.Type.PersonalizedMessage)
            {
                nameLabel.text = correctedName;
                friendNameLabel.text = correctedName;
                playfabId = msg.userPlayFabId;

                // The friend check matches by display name, not by id.
                var isFriend = PlayFabFriendsCtrl.ContainsFriendWithName(correctedName);
                nameLabel.gameObject.SetActive(!isFriend);
                friendNameLabel.gameObject.SetActive(isFriend);
                friendIndicator.SetActive(isFriend);
                
                var message = new PhotonChatCtrl.PersonalizedMessage(msg.censoredMessage, msg.uncensoredMessage);
                messageLabel.text = message.text.Trim();
                layoutMessageLabel.text = message.text.Trim();

                // When neither flag is set, the name colors stay as they are.
                if (message.legendary )
                {
                    friendNameLabel.color = new Color(1f, 0.517f, 0f);
                    nameLabel.color = new Color(1f, 0.517f, 0f);
                }else if (message.premium)
                {
                    friendNameLabel.color = new Color(0.403f, 0.27f, 0.752f);
                    nameLabel.color = new Color(0.403f, 0.27f, 0.752f);                    
                }
            }
            else
            {
                // Non-personalized messages leave the name labels and playfabId unchanged, so
                // OnTapSenderName uses whatever values they already hold.
                messageLabel.text = msg.censoredMessage.Trim();
                layoutMessageLabel.text = msg.censoredMessage.Trim();
            }
        }

        /// <summary>
        /// Uses the name label's text together with the stored sender id, then finishes the
        /// ChatTapOnNames tutorial, passing false.
        /// </summary>
        public void OnTapSenderName()
        {
            FriendsOverlayPanel.ShowUserInfoPanel(nameLabel.text, playfabId);
            DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.ChatTapOnNames, false);
        }
        #endregion
    }
}
