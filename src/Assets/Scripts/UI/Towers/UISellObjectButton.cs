/*
 * Shows a sale price and holds one sell callback while active; Show replaces any pending callback
 * and Hide drops it, so a click runs at most the callback of the latest Show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Towers
{
    /// <summary>
    /// The sell button over a sellable object: shows the price and runs the sell action once when
    /// pressed.
    /// </summary>
    public class UISellObjectButton : MonoBehaviour
    {
        [SerializeField] private Button sellButton;
        [SerializeField] private Text priceText;

        private Action sellAction;

        public RectTransform RectTransform => (RectTransform)transform;

        public void Show(int sellPrice, Action newSellAction)
        {
            priceText.text = sellPrice.ToString();
            sellAction = newSellAction;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            sellAction = null;
            gameObject.SetActive(false);
        }

        private void Awake()
        {
            sellButton.onClick.AddListener(OnSellButtonClick);
        }

        private void OnSellButtonClick()
        {
            // Copied before Hide clears the field; running it after hiding lets it call Show again
            // without its new action being wiped.
            var action = sellAction;
            Hide();
            action?.Invoke();
        }
    }
}
