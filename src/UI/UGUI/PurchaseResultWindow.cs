/*
 * Lists purchased catalog items as cards inside a content holder. Each ShowItems call first
 * destroys the cards it created last time, so the display is replaced rather than extended.
 * Closing only hides the window and keeps the cards.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using PlayFab.ClientModels;
using UI;
using UI.UGUI;
using UnityEngine;

namespace UI.UGUI
{
    public class PurchaseResultWindow : MonoBehaviour
    {
        [SerializeField]
        [UsedImplicitly]
        private RectTransform contentHolder;

        private List<GameObject> showedItems = new List<GameObject>();

        public void OnCloseWindow()
        {
            gameObject.SetActive(false);
        }

        public void ShowItems(List<CatalogItem> items)
        {
            DestroyItems();

            foreach (var catalogItem in items)
            {
                // Each card is parented under contentHolder and recorded so that the next call can
                // remove it.
                var obj = UIFactory.CreateItem(catalogItem, contentHolder.gameObject, UIFactory.GraphicType.CardContent);
                showedItems.Add(obj);
            }
        }

        public void ShowItems(List<ItemInstance> items)
        {
            throw new Exception("нуна сделат");
        }

        private void DestroyItems()
        {
            foreach (var gameObj in showedItems)
            {
                Destroy(gameObj);
            }
            // Clearing drops the destroyed references, so the list holds only the cards currently
            // shown.
            showedItems.Clear();
        }
    }
}
