using PlayFab.ClientModels;
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// A card that shows an item: filled, it lies face down with a back of the asked kind from the
    /// cards cache; a click turns it face up, showing the item's card graphic.
    /// </summary>
    public class CardUIHandler : MonoBehaviour
    {
        [SerializeField] private Transform frontHolder;
        [SerializeField] private Transform backHolder;

        private CardState state = CardState.BackEmpty;
        private GameObject itemGraphic;
        private CardBackGraphicHandler cardBack;

        public CardState GetState()
        {
            return state;
        }

        /// <summary>
        /// Whatever the card showed before is dropped, its back going back to the cache.
        /// </summary>
        public void FillCard(ItemInstance item, CardBackType backType)
        {
            if (itemGraphic != null)
            {
                Destroy(itemGraphic);
            }

            if (cardBack != null)
            {
                UICardsCache.RestoreCardBack(cardBack);
            }

            var catalogItem = PlayFabCatalogsCtrl.FindCatalogItem(item.ItemId);
            itemGraphic = catalogItem != null
                ? UIFactory.CreateItem(catalogItem, frontHolder.gameObject, UIFactory.GraphicType.CardContent)
                : UIFactory.CreateItem(item.ItemId, frontHolder.gameObject);
            cardBack = UICardsCache.GetCardBack(backHolder, backType);

            frontHolder.gameObject.SetActive(false);
            backHolder.gameObject.SetActive(true);
            state = CardState.BackFilled;
        }

        /// <summary>
        /// Only a filled card that lies face down turns over.
        /// </summary>
        public void OnClick()
        {
            if (state != CardState.BackFilled)
            {
                return;
            }

            backHolder.gameObject.SetActive(false);
            frontHolder.gameObject.SetActive(true);
            state = CardState.Front;
        }
    }
}
