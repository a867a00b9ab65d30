using System;
using PlayFab.ClientModels;
using UI.UGUI;
using UnityEngine;

namespace Assets.Scripts.Common.InventoryItem
{
    /// <summary>
    /// A season reward in the claim panel's row: a card that lies face down until opened. A tap
    /// goes to the panel first, which brings the card to the centre; only a card that was already
    /// there opens.
    /// </summary>
    public class SeasonRewardPlaceholderHandler : MonoBehaviour
    {
        [SerializeField] private CardUIHandler card;
        [SerializeField] private GameObject selectionFrame;

        private Func<SeasonRewardPlaceholderHandler, bool> onClick;
        private bool isSelected;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                selectionFrame.SetActive(value);
            }
        }

        /// <summary>
        /// onClickCallback answers whether the tapped card may open.
        /// </summary>
        public void ConfigureSeasonRewardCard(string itemId, Func<SeasonRewardPlaceholderHandler, bool> onClickCallback)
        {
            onClick = onClickCallback;
            card.FillCard(new ItemInstance { ItemId = itemId }, CardBackType.SeasonRewardDefaultCard);
            IsSelected = false;
        }

        public bool SeasonRewardOpened()
        {
            return card.GetState() == CardState.Front;
        }

        public void OnClick()
        {
            if (onClick(this))
            {
                card.OnClick();
            }
        }
    }
}
