using Core.Metrica;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Tells that an item needs premium to unlock: buy it now through the callback, or go to the
    /// premium tab of the shop. The window is destroyed when it closes.
    /// </summary>
    public class PremiumUnlockWarningPanel : MonoBehaviour
    {
        [SerializeField] private Text titleText;

        private string itemId;
        private OnTapBuyPressed onBuyPressed;

        public void InitWithItemId(string id)
        {
            itemId = id;
            if (titleText != null)
            {
                titleText.text = UIFactory.Buttons != null
                    ? UIFactory.Buttons.UnlockableItemsContainer.GetLocalization(itemId, Buttons.LocalizationType.Title)
                    : itemId;
            }
        }

        public void ShowWindow(OnTapBuyPressed buyCallback)
        {
            onBuyPressed = buyCallback;
            gameObject.SetActive(true);
        }

        public void OnPressBuyNowButton()
        {
            onBuyPressed?.Invoke();
            Close();
        }

        public void OnPressShopPremiumButton()
        {
            Metrica.ReportEventShopEnter("PremiumUnlockWarning");
            WindowManager.PushPanel(PanelType.ShopPanel, true, panel =>
            {
                panel.GetComponent<ShopPanel>().OnClickPremiums();
            });
            Close();
        }

        public void OnPressCloseButton()
        {
            Close();
        }

        private void Close()
        {
            Destroy(gameObject);
        }
    }
}
