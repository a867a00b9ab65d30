using UnityEngine.UI;

namespace UI.UGUI.HUD
{
    using UnityEngine;

    /// <summary>
    /// Single-use dialog: confirm invokes the stored delegate with the typed input, decline with the
    /// label text, and then both hide the window.
    /// </summary>
    public class ConfirmInputWindow : MonoBehaviour {

        //------PUBLIC FIELDS

        public Text confirmInputLabel;
        public InputField input;

        private OnConfirmInput onConfirm;

        //------PUBLIC METHODS

        public void OnConfirm()
        {
			if (onConfirm != null) 
			{
				onConfirm (true, input.text);
			}
			gameObject.SetActive (false);
        }

    	public void OnDecline()
    	{
			if (onConfirm != null) 
			{
				onConfirm (false, confirmInputLabel.text);
			}
			gameObject.SetActive (false);
        }
     
		public void ConfigureInputWindow(OnConfirmInput onConfirmDelegate)
		{
			onConfirm = onConfirmDelegate;
		}

		public void Show()
		{
			gameObject.SetActive (true);
            // Cleared after activation so each Show starts with an empty field.
            input.text = null;
		}

        public delegate void OnConfirmInput(bool confirm, string value);
    }
}
