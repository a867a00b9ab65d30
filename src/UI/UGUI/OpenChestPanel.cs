using System;
using System.Collections.Generic;
using Core.Metrica;
using PlayFab.ClientModels;
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Opens a chest in front of the player. ShowChest shows the chest while its items are asked
    /// for; once they are given (FillCards) and the chest is tapped, it opens and lays the items
    /// out as face-down cards from the cards cache, which the player turns over. When every card is
    /// face up the close button shows; closing hands the cards back and raises OnPanelClose.
    /// </summary>
    public class OpenChestPanel : MonoBehaviour
    {
        [SerializeField] private ChestUIHandler chest;
        [SerializeField] private Transform cardsGrid;
        [SerializeField] private GameObject closeButton;
        [SerializeField] private AudioClip showCardsSound;

        public event Action OnPanelClose;

        private readonly List<ItemInstance> grantedItems = new List<ItemInstance>();
        private readonly List<CardUIHandler> cards = new List<CardUIHandler>();
        private bool itemsReceived;
        private bool chestTapped;
        private bool chestOpened;

        /// <summary>
        /// Reports the currencies that the chest's items give, as gains of the category, under the
        /// chest's id.
        /// </summary>
        public static void BaseReceiveChestInfo(string chestId, List<ItemInstance> items, Metrica.CurrencyCategory category)
        {
            foreach (var item in items)
            {
                Metrica.ReportEventCurrencyFrom(PlayFabCatalogsCtrl.FindCatalogItem(item.ItemId), chestId, category, "Chest");
            }
        }

        /// <summary>
        /// The answer to a chest opened from elsewhere: its items go to the panel, or, when the
        /// opening failed, the panel closes.
        /// </summary>
        public static void BaseOpenChestCallBack(bool result, List<ItemInstance> items, ChestContainerInfo chestInfo, Metrica.CurrencyCategory category)
        {
            var panel = WindowManager.GetWindow<OpenChestPanel>();
            if (!result)
            {
                panel.Close();
                return;
            }

            BaseReceiveChestInfo(chestInfo?.containerCatalogItemId, items, category);
            panel.FillCards(items);
        }

        /// <summary>
        /// Starts the panel over with the chest of that id, shown by its catalogue item.
        /// </summary>
        public void ShowChest(string chestId, string catalogItemId, ChestOpenRequester requester)
        {
            ReleaseCards();
            grantedItems.Clear();
            itemsReceived = false;
            chestTapped = false;
            chestOpened = false;
            closeButton.SetActive(false);

            chest.gameObject.SetActive(true);
            chest.SetChest(chestId, catalogItemId);
            chest.PlayLevitationAnimation();
        }

        public void FillCards(List<ItemInstance> items)
        {
            grantedItems.Clear();
            grantedItems.AddRange(items);
            itemsReceived = true;
            TryOpenChest();
        }

        /// <summary>
        /// A tap before the items have come opens the chest as soon as they come.
        /// </summary>
        public void TapOnChest()
        {
            chest.PlayKnockChestSound();
            chestTapped = true;
            TryOpenChest();
        }

        public void OnCloseButton()
        {
            Close();
        }

        private void Update()
        {
            closeButton.SetActive(chestOpened && AllCardsOpened());
        }

        private void TryOpenChest()
        {
            if (!chestTapped || !itemsReceived || chestOpened)
            {
                return;
            }

            chestOpened = true;
            chest.gameObject.SetActive(false);
            foreach (var item in grantedItems)
            {
                var card = UICardsCache.GetCard(cardsGrid);
                card.FillCard(item, CardBackType.DefaultCard);
                card.GetComponent<UnityEngine.UI.Button>()?.onClick.AddListener(card.OnClick);
                cards.Add(card);
            }

            UIHelper.PlayAudioClip(showCardsSound);
        }

        private bool AllCardsOpened()
        {
            foreach (var card in cards)
            {
                if (card.GetState() != CardState.Front)
                {
                    return false;
                }
            }

            return true;
        }

        private void Close()
        {
            ReleaseCards();
            gameObject.SetActive(false);
            OnPanelClose?.Invoke();
        }

        private void ReleaseCards()
        {
            foreach (var card in cards)
            {
                UICardsCache.RestoreCard(card);
            }

            cards.Clear();
        }
    }
}
