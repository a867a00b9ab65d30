/*
 * Describes one inspector-assigned workshop button that belongs to a handler state. Owners show or
 * hide the button and write a price into it. The price setter picks the icon that matches the
 * currency kind.
 */
using System;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using Core.Helpers;
using Core.PlayFab.Structures;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Tutorial.DynamicTutorial;

namespace UI.UGUI
{
    [Serializable]
    public class WorkShopButtonsInfo
    {
        [SerializeField]
        private WorkshopHandlerState handlerState;
        [SerializeField]
        private GameObject button;
        [SerializeField]
        private Text priceText;
        [SerializeField]
        private Image moneyIcon;
        [SerializeField]
        private Image detailsIcon;

        public WorkshopHandlerState HandlerState => handlerState;

        public void EnableButton(bool value) => button?.SetActive(value);

        /// <summary>
        /// Enables moneyIcon for hard currency and detailsIcon for soft currency, so a currency of
        /// neither kind leaves both hidden. Any part left unassigned is skipped, so a button may
        /// carry only some of the three.
        /// </summary>
        public void SetPrice(string currency, int price)
        {
            if (moneyIcon != null)
                moneyIcon.enabled = currency.IsHardCurrency();
            if (detailsIcon != null)
                detailsIcon.enabled = currency.IsSoftCurrency();
            if (priceText != null)
                priceText.text = price.ToString();
        }
    }
}
