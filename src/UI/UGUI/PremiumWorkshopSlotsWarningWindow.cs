/*
 * Shows a warning window that offers more premium production slots. ShowWindow stores an optional
 * callback, sets the localized title and activates the object. Each button handler ends by
 * destroying the window, after running the stored callback, after opening the shop on its premium
 * section, or with nothing else when closing.
 */
using Core.Metrica;
using System;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class PremiumWorkshopSlotsWarningWindow : MonoBehaviour
    {
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Button buyPremButton;
        private Action onBuyPressed;

        public void ShowWindow(WorkshopWarningOption option, Action callback = null)
        {
            this.onBuyPressed = callback;

            ConfigureWithOption(option);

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

            // The lambda receives the pushed shop panel and switches it to premium offers; the
            // warning window is destroyed right after the push call.
            WindowManager.PushPanel(PanelType.ShopPanel, true, (panel) => 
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
            gameObject.SetActive(true);

            Destroy(gameObject);
        }

        private void ConfigureWithOption(WorkshopWarningOption option)
        {
            string translateCode = "shop_screen_premium_more_production_slots";
            titleText.text = Localization.Get(translateCode, true);
        }
    }
}
