/*
 * Collects an email and password for a new account, checks them locally, and hands them with a
 * generated username to PlayFabAccountCtrl.AddPlayFabAccountToAccount. The owner subscribes
 * through two delegates. onAccountCreateDelegate receives the request result after the button is
 * re-enabled and the progress sprite hidden. onCloseDelegate is raised when cancel hides the
 * panel. OnEnable clears every field and the error label, so each opening starts blank.
 */
using System.Security.Cryptography;
using System.Text;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class CreateSolleTiaAccPanel : MonoBehaviour
    {
        public delegate void OnCreateAction(bool result, string errorMessage);
        public delegate void OnClose();

        public OnCreateAction onAccountCreateDelegate;
        public OnClose onCloseDelegate;

        public GameObject addUsernamePasswordPanel;
        public GameObject progressSprite;
        public InputField emailInput;
        public InputField passwordInput;

        public InputField confirmPasswordInput;

        public Text wrongDataLabel;
        public Button createButton;

        public void OnEnable()
        {
            progressSprite.SetActive(false);
            emailInput.text = null;
            passwordInput.text = null;
            confirmPasswordInput.text = null;
            wrongDataLabel.text = "";
        }

        public void OnConfirmUsernameBtnPressed()
        {
            var email = emailInput.text.Trim();
            var password = passwordInput.text.Trim();
            var confirmedPassword = confirmPasswordInput.text.Trim();
            
            // Checks run in order and stop at the first failure, so only one message shows at a
            // time; the email check requires nothing beyond a non-empty value containing "@".
            if (string.IsNullOrEmpty(email) ||  !email.Contains("@"))
            {
                wrongDataLabel.text = Localization.Get("account_creation_wrong_email_error_msg", true);
                return;
            }

            // Lengths are measured after Trim, so "  12345 " counts as 5 characters and is
            // rejected.
            if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(confirmedPassword) || password.Length < 6)
            {
                wrongDataLabel.text = Localization.Get("account_creation_short_password_error_msg", true);
                return;
            }

            if (!password.Equals(confirmedPassword))
            {
                wrongDataLabel.text = Localization.Get("account_creation_different_password_error_msg", true);
                return;
            }

            // Generate valid username
            var newUsername = CreateRandomUsername("user", 20);

            createButton.interactable = false;
            wrongDataLabel.text = "";
            progressSprite.SetActive(true);
            
            // The player never types a username; the generated one ("user" plus 16 random
            // characters) is sent along with the email and password.
            PlayFabAccountCtrl.AddPlayFabAccountToAccount(newUsername, email, password, (result, errorMessage, ignoreProcessError) =>
            {
                createButton.interactable = true;
                progressSprite.SetActive(false);

                if (onAccountCreateDelegate != null)
                {
                    // The delegate is checked when the request finishes; with no subscriber the
                    // result is dropped after the UI is restored.
                    onAccountCreateDelegate(result, errorMessage);
                }
            });
        }
        public void OnCancelUsernameBtnPressed()
        {
            gameObject.SetActive(false);
            if (onCloseDelegate != null)
            {
                onCloseDelegate();
            }
        }

        /// <summary>
        /// Draws one random byte at a time and keeps it only if, cast to char, it is a letter or
        /// digit within the bound below; rejected bytes are discarded and the loop continues until
        /// maxLength is reached. Example: prefix "user" with maxLength 20 gets 16 appended
        /// characters, giving a 20-character name.
        /// </summary>
        private static string CreateRandomUsername(string prefix, int maxLength)
        {
            var username = new StringBuilder(prefix);
            var rand = new RNGCryptoServiceProvider();
            byte[] randBytes = new byte[1];

            while (username.Length < maxLength)
            {
                rand.GetBytes(randBytes);
                char c = (char)randBytes[0];
                if (char.IsDigit(c) || char.IsLetter(c))
                {
                    //check for reverse extended ascii codes, so char value is less 127
                    if(randBytes[0] < 127)
                        username.Append(c);
                }
            }

            return username.ToString();
        }

    }
}
