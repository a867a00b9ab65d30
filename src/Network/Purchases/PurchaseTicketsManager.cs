/*
 * Unity component that hosts the in-app ticket purchaser and validator and ticks both every frame.
 * It initializes the purchaser when catalog "5" is updated, and it also shows a guest-account
 * warning after validated purchases.
 */
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;

namespace Network.Purchases
{
    public class PurchaseTicketsManager : MonoBehaviour
    {
        private readonly TicketsPurchaser ticketsPurchaser = new TicketsPurchaser();
        private readonly PlayFabInAppValidator playFabInAppValidator = new PlayFabInAppValidator();

        /// <summary>
        /// Warns only for tickets with a store item id that are purchased and validated, and only
        /// on guest-only accounts. The warning's button opens settings on the account tab.
        /// </summary>
        public static void CheckGuestNotification(PurchaseTicket ticket)
        {
            if (!ticket.ExternalData.PurchaserData.IsPurchaseItem || !ticket.IsPurchasedAndValidated) return;
            if (PlayFabAccountCtrl.IsGuestOnlyAccount())
            {
                NotificationViewManager.ShowRedirectToLinkSettingsWindow(
                    Localization.Get("shop_screen_purchase_warning_message"), OnGoToSettingsBtnPressed);
            }
        }

        private static void OnGoToSettingsBtnPressed(bool value)
        {
            WindowManager.PushPanel(PanelType.SettingsPanel, true, panelObject =>
            {
                panelObject.GetComponent<SettingsPanel>().OnAccountTabPressed();
            });
        }
        
        #region Mono methods, LC

        [UsedImplicitly]
        protected void Awake()
        {
            // Subscribed here and removed in OnDestroy, so a destroyed component is not called by
            // catalog updates.
            PlayFabCatalogsCtrl.onUpdateCatalog += OnUpdateCatalog;
        }

        private void OnUpdateCatalog(string catalogName)
        {
            if (catalogName != "5") return;
            OnLoadBasic();
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            PlayFabCatalogsCtrl.onUpdateCatalog -= OnUpdateCatalog;
        }

        protected void OnLoadBasic()
        {
            ticketsPurchaser.Initialize();
        }

        protected void Update()
        {
            // Runs from the first frame; TicketsPurchaser.Update returns early until
            // PurchaseModule reports that it is ready.
            ticketsPurchaser.Update();
            playFabInAppValidator.Update();
        }

        #endregion
    }
}
