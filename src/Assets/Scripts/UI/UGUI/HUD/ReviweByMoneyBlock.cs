/*
 * Drives a HUD block for reviving a character with money, and does nothing until Activate supplies
 * a respawn aspect. Each frame, Update compares the paid-respawn time with game time. During the
 * cooldown it shows the wait block with a countdown and turns the buy button off. After it, it
 * shows the price and enables the button only when the user's money covers that price.
 * BuyCharacter hands the selected character to the visual control.
 */
using Core;
using Core.GameLogic.Aspects;
using JetBrains.Annotations;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UGUI.HUD
{
	public class ReviweByMoneyBlock : MonoBehaviour
	{
		[SerializeField]
		private GameObject ReviweInfoBlock;

		[SerializeField]
		private GameObject WaitOfBuyRewivingBlock;

		[SerializeField]
		private Text reviwePriceText;

		[SerializeField]
		private Text waitOfBuyRewivingText;

		[SerializeField]
		private Button reviweByMoneyButton;

		private IUserDataAspect userDataAspect;

		private SwitchCharacterVisualControl visualControl;

		private string localizationString;

		private UserUnitRespawnControlAspect UnitRespawnAspect { get; set; }

		[SerializeField]
		public void Activate(UserUnitRespawnControlAspect unitRespawnAspect, SwitchCharacterVisualControl newVisualControl)
		{
			// The label is fetched once per activation and reused by every countdown frame.
			localizationString = Localization.Get("switch_character_buyback_available_in ", true);
			UnitRespawnAspect = unitRespawnAspect;
			// Either link in this chain can be null, leaving userDataAspect null; the buy button
			// then stays disabled.
			userDataAspect = unitRespawnAspect?.Owner?.GetActiveAspect<IUserDataAspect>();
			visualControl = newVisualControl;
			base.gameObject.SetActive(value: true);
		}

		public void Deactivate()
		{
			base.gameObject.SetActive(value: false);
		}

		[UsedImplicitly]
		private void Update()
		{
			if (!(UnitRespawnAspect == null))
			{
				float remainingTime = UnitRespawnAspect.NextRespawnByMoneyTime - SharedSingletons.Game.InGameTime.TotalGameTime;
				if (remainingTime > 0f)
				{
					SetReviweByMoneyButtonInteractionState(state: false);
					SetButtonsState(reviweInfoBlockState: false, waitOfBuyBlockState: true);
					// For remainingTime 125.7, minutes is 2 and seconds is floor(5.7) = 5, giving
					// "label: 02:05".
					int minutes = Mathf.FloorToInt(remainingTime / 60f);
					Text waitText = waitOfBuyRewivingText;
					string format = "{0}: {1}:{2}";
					string label = localizationString;
					string minutesText = minutes.ToString("00");
					int seconds = Mathf.FloorToInt(remainingTime - (float)(minutes * 60));
					waitText.text = string.Format(format, label, minutesText, seconds.ToString("00"));
				}
				else
				{
					SetButtonsState(reviweInfoBlockState: true, waitOfBuyBlockState: false);
					int characterRespawnPrice = UnitRespawnAspect.GetCharacterRespawnPrice(UnitRespawnAspect.SelectedCharacter);
					reviwePriceText.text = characterRespawnPrice.ToString();
					int price = characterRespawnPrice;
					int? moneyCount = userDataAspect?.MoneyCount;
					// A null money count makes HasValue false, so the button is disabled even for
					// a price of zero.
					SetReviweByMoneyButtonInteractionState(price <= moneyCount.GetValueOrDefault() && moneyCount.HasValue);
				}
			}
		}

		private void SetReviweByMoneyButtonInteractionState(bool state)
		{
			// Writes happen only on change; the image is hidden together with interactivity, so a
			// disabled button is invisible.
			if (reviweByMoneyButton.interactable != state)
			{
				reviweByMoneyButton.interactable = state;
				reviweByMoneyButton.image.enabled = state;
			}
		}

		private void SetButtonsState(bool reviweInfoBlockState, bool waitOfBuyBlockState)
		{
			// Each block is toggled only when its state differs, so repeated frames do not call
			// SetActive again.
			if (ReviweInfoBlock.activeSelf != reviweInfoBlockState)
			{
				ReviweInfoBlock.SetActive(reviweInfoBlockState);
			}
			if (WaitOfBuyRewivingBlock.activeSelf != waitOfBuyBlockState)
			{
				WaitOfBuyRewivingBlock.SetActive(waitOfBuyBlockState);
			}
		}

		[UsedImplicitly]
		public void BuyCharacter()
		{
			visualControl.BuyCharacter(UnitRespawnAspect.SelectedCharacter);
			visualControl.DisableCanvasGroup();
		}
	}
}
