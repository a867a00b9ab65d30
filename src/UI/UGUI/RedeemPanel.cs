/*
 * Coupon redemption panel. SendCoupon reads the code, may strip a two-character "#x" suffix that
 * selects a catalog, and sends the request to PlayFabRedeemCtrl. LogSuccess shows the granted
 * non-bundle items as cards and refreshes user info and inventory. LogFailure shows a localized or
 * raw error. SetBlocksState chooses which of the input, cards, loading and error blocks and the
 * back button are visible. CurrencyDisplay auto-update stays off while the panel is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityHelpers;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;
using System.Linq;
using SolleTia.BackEnd;

namespace UI.UGUI {
	public class RedeemPanel : MonoBehaviour 
	{
		#region VARIABLES
		// BUTTON UI
		[SerializeField]
		private GameObject backButton;

		// INPUT UI
		[SerializeField][Header("Promo Code block")]
		private GameObject inputBlock;
		[SerializeField]
		private GameObject cardsBlock;
		[SerializeField]
		private GameObject loadingProgressBlock;

		[SerializeField]
		private Text couponeCodeLabel;
		[SerializeField]
		private InputField couponeInput;

		// CARDS UI
		protected List<CardUIHandler> _cards = new List<CardUIHandler>();
		[SerializeField][Header("Cards block")]
		private GameObject cardPrefab;
		[SerializeField]
		private GameObject cardsGrid;
		[SerializeField]
		private AudioClip showCardsSound;
		/// <summary>
		/// Set by FillAndShowCards and reset in OnEnable; until it is true, a background tap cannot
		/// close the panel.
		/// </summary>
		private bool cardIsFilled;

		// ERRORS UI
		[SerializeField][Header("Error block")]
		private GameObject errorsBlock;
		[SerializeField]
		private Text errorDescriptionLabel;

		/// <summary>
		/// Maps PlayFab error code names to localization keys; any other error shows PlayFab's own
		/// ErrorMessage.
		/// </summary>
		Dictionary<string, string> errorsTranslations;
		#endregion


		#region Core UI
		// Awake
		private void Awake() {
			// Translate to user-friendly messages
			errorsTranslations = new Dictionary<string, string> {
				{ "CouponCodeNotFound", "coupon_code_not_found" },
				{ "CouponAlreadyRedeemed", "coupon_already_redeemed" },
			};
		}

		// When panel opens, set default blocks visibility
		public void OnEnable() {
			couponeCodeLabel.text = "Code";
			// Each opening starts on the input block with the back button visible and all other
			// blocks hidden.
			SetBlocksState(true, false, false, false, true);

			// Reset state
			cardIsFilled = false;

			// Automatic updates are paused and the currency is refreshed once; OnDisable turns
			// them back on.
			CurrencyDisplay.This.automaticUpdate = false;
			CurrencyDisplay.This.UpdateCurrency(false);
		}

		protected void OnDisable()
		{
			CurrencyDisplay.This.automaticUpdate = true;
		}

		public void OnBack()
		{
			WindowManager.PopCurrentPanel();
		}

		public void OnBackgroundPressed()
		{
			// You can close result window if cards filled and opened (not closed) while pressing on background
			if (CardsAreFilledAndOpened())
			{
				OnBack();
			}
		}

		/// <summary>
		/// True once the count of face-up cards reaches the card count or 3. For example, 5 cards
		/// with 3 face up returns true, and 2 cards with 2 face up returns true. Filled with zero
		/// cards, 0 &gt;= 0 also returns true.
		/// </summary>
		private bool CardsAreFilledAndOpened()
		{
			if (!cardIsFilled)
				return false;

			int openCardsCount = 0;
			foreach (CardUIHandler card in _cards)
			{
				if (card.GetState() == CardState.Front)
					openCardsCount++;
			}

			// Check overflow in case of wrong config
			if (openCardsCount >= _cards.Count || openCardsCount >= 3)
				return true;

			return false;
		}
        
		private void SetBlocksState(bool inputBlockState, bool cardsBlockState, bool loadingProgressBlockState, bool errorBlockState, bool backState = true)
		{
			inputBlock.SetActive(inputBlockState);
			cardsBlock.SetActive(cardsBlockState);
			loadingProgressBlock.SetActive(loadingProgressBlockState);
			errorsBlock.SetActive(errorBlockState);
			backButton.SetActive(backState);
		}
		#endregion

		#region PromoCode confirmation
		// Send Code
		public void SendCoupon() 
		{
			// Only the loading block shows, and back is hidden while the request is in flight.
			SetBlocksState(false, false, true, false, false);
			string couponText = couponeCodeLabel.text;
			string additionalCatalogName = "chests";
			// Example: "ABCD#c" has '#' second from last; if "c" is a CatalogsDictionary key, its
			// value becomes the catalog and "ABCD" is sent. With an unknown key the full text goes
			// out with "chests".
			if (couponText.Length > 1) {
				if (couponText[couponText.Length - 2].Equals ('#')) {
					if (PlayFabCatalogsCtrl.CatalogsDictionary.ContainsKey (couponText [couponText.Length - 1].ToString ())) {
						additionalCatalogName = PlayFabCatalogsCtrl.CatalogsDictionary [couponText [couponText.Length - 1].ToString ()];
						couponText = couponText.Substring (0, couponText.Length - 2);
					}
				}
			}
			PlayFabRedeemCtrl.RedeemCoupon(couponText, additionalCatalogName, LogSuccess, LogFailure);
		}

		// Success
		protected void LogSuccess(RedeemCouponResult couponResult)
		{
			couponeInput.text = "";
			SetBlocksState(false, true, false, false);

			// Items with null or empty BundleContents become cards, so bundle containers are
			// skipped.
			FillAndShowCards(couponResult.GrantedItems.Where(e => (e.BundleContents == null || e.BundleContents.Count == 0)).ToList());

			// Update Player info
			PlayFabUserInfoCtrl.UpdateUserInfo(null, loadTitleData: true);

			// Update Inventory
			PlayFabInventoryCtrl.UpdateInventory();
		}

		// Failure
		protected void LogFailure(PlayFabError error)
		{
			SetBlocksState(false, false, false, true);
			string playFabErrorMessage = error.Error.ToString();
			errorDescriptionLabel.text = errorsTranslations.ContainsKey(playFabErrorMessage) ? Localization.Get(errorsTranslations[playFabErrorMessage]) : error.ErrorMessage;
		}
		#endregion

		#region Cards filling
		public void FillAndShowCards(List<ItemInstance> items)
		{
			// The list is cleared and CreateCards adds one handler per item in order, so _cards[i]
			// lines up with the i-th item.
			_cards.Clear();

			CreateCards(items.Count);
			cardIsFilled = true;
			
			int i = 0;
			foreach (ItemInstance item in items)
			{
				_cards[i].FillCard(item, CardBackType.DefaultCard);
				i++;
			}

			UIHelper.PlayAudioClip(showCardsSound);
		}

		protected void CreateCards(int cardsCount)
		{
			// Cards left in the grid from a previous redemption are destroyed before new ones are
			// added.
			_UIExtensions.DestroyAllChilds(cardsGrid);
			for (int i = 0; i < cardsCount; i++)
			{
				GameObject card = UIHelper.AddChild(cardsGrid, cardPrefab);
				_cards.Add(card.GetComponent<CardUIHandler>());
			}
		}
		#endregion
	}
}
