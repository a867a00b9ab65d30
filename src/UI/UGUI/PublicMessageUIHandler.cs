/*
 * Short-lived chat line. After duration seconds of real time, it sets up and starts
 * AlphaTweenerReplace with the fade value and destroys itself fade seconds later. SetMessage caps
 * the sender name at 9 characters, so a 12-character name shows its first 9. Disabling the object
 * also schedules its destruction after fade seconds.
 */
using System.Collections;
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    internal class PublicMessageUIHandler : MonoBehaviour
    {
        public float duration = 2;
        public float fade = .5f;
        public Text textLabel;

        private IEnumerator LiveCoroutine()
        {
            yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(duration));
            gameObject.GetComponent<AlphaTweenerReplace>().SetParameters(1, fade, 0, false);
            gameObject.GetComponent<AlphaTweenerReplace>().Tween();
            Destroy(gameObject, fade);
        }


        public void Start()
        {
            StartCoroutine(LiveCoroutine());
        }

        public void SetMessage(PhotonChatCtrl.Message msg)
        {
            var nameText = msg.userName.Length > 9 ? msg.userName.Substring(0, 9) : msg.userName;

            if (msg.type == PhotonChatCtrl.Message.Type.PersonalizedMessage)
            {
                var pMsg = new PhotonChatCtrl.PersonalizedMessage(msg.censoredMessage, msg.uncensoredMessage);
                textLabel.text = nameText + ": " + pMsg.text;
            }
            else
            {
                textLabel.text = nameText + ": " + msg.censoredMessage;
            }
        }

        public void OnDisable()
        {
            Destroy(gameObject, fade);
        }
    }
}
