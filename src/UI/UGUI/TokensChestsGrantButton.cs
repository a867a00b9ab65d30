/*
 * Shows one token chest's progress on a button and, when clicked, either opens the chest or shows
 * a preview of it. OnEnable calls Activate, which looks up the chest by chestId and caches it.
 * RequireReward and the other queries all read that cached chest. A chest counts as ready when its
 * currentCount is above zero, and opening it needs a server round trip whose callback updates the
 * stored count.
 */
using System.Collections.Generic;
using Core.Shared.ChestsAndTokens;
using Tutorial.DynamicTutorial;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Core.Metrica;

namespace UI.UGUI
{
	[RequireComponent(typeof(Button))]
	public class TokensChestsGrantButton : MonoBehaviour
	{
		private Button selfButton;
		[SerializeField]
		private string chestId;
		[SerializeField]
		private Image progressImage;
		[SerializeField]
		private GameObject countObject;
		[SerializeField]
		private Text progressText;
		[SerializeField]
		private Text countText;
		[SerializeField]
		private Image tokenIndicator;
		[SerializeField]
		private Color readyColor;
		[SerializeField]
		private Color notReadyColor;
		[SerializeField]
		private Animator selfAnimator;
		[SerializeField]
		private string localizationId;

		/// <summary>
		/// Cached by Activate; stays null when the lookup fails, which makes the click handler and
		/// IsReady do nothing.
		/// </summary>
		private TokensChest chest;

		/// <summary>
		/// Shared by all instances: any instance's Awake clears it, and a successful open click
		/// sets it.
		/// </summary>
		public static bool isButtonForTutorialPressed;
		private void Awake()
		{
			selfButton = GetComponent<Button>();

			selfButton.onClick.AddListener(() =>
			{
				RequireReward();
			});

			isButtonForTutorialPressed = false;
		}

		public void Activate()
		{
			chest = TokensChestsController.Instance.GetUserChestById(chestId);

			if (chest == null)
			{
				// Hides the button if the user has no chest with this id.
				gameObject.SetActive(false);
				return;
			}

			countObject.SetActive(chest.currentCount > 0);
			countText.text = chest.currentCount.ToString();

			// For example, progress 3 and cost 10 show "3/10" and fill the image to 0.3.
			progressText.text = string.Format("{0}/{1}", chest.currentProgress, chest.cost);
			progressImage.fillAmount = (float)chest.currentProgress / (float)chest.cost;

			tokenIndicator.color = chest.currentCount > 0 ? readyColor : notReadyColor;
			selfAnimator.SetBool("ready", chest.currentCount > 0);
		}

		private void OnEnable()
		{
			Activate();
		}


		private void RequireReward()
		{
			if (chest == null)
			{
				return;
			}

			if (chest.currentCount > 0)
			{
				// Closes the first-chest tutorial's click steps, since the player has opened a
				// chest.
				DynamicTutorialsController.Instance.StopSpecificTutorialEvent(DynamicTutorialType.OpenFirstChestTutorial, DynamicTutorialStepType.ClickOnFreeChestButton);
				DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.OpenFirstChestTutorial, DynamicTutorialStepType.ClickOnBuyChestButton, false);
				DynamicTutorialsController.Instance.StopSpecificTutorialEvent(DynamicTutorialType.OpenFirstChestTutorial, DynamicTutorialStepType.ClickOnBuyChestButton);

				OpenChestPanel openChestPanel = WindowManager.GetWindow<OpenChestPanel>();

				openChestPanel.gameObject.SetActive(true);

				isButtonForTutorialPressed = true;
				UIHelper.PlayAudioClip(WindowManager.GetWindow<MatchPanelChestsUIHandler>().GetDefaultChestClickClip);

				// The panel is shown before the server replies; the reply is handled in
				// OpenChestCallBack.
				openChestPanel.ShowChest("", chest.pfId, ChestOpenRequester.ChestsPanel);


				PlayFabChestsCtrl.OpenTokenChest(chest.id, OpenChestCallBack);
			}
			else
			{
				// With no chest ready, the chest is only previewed along with this button's
				// localized text.
				MatchPanelChestsUIHandler matchPanelChestsUIHandler = WindowManager.GetWindow<MatchPanelChestsUIHandler>();

				if (matchPanelChestsUIHandler != null)
				{
					matchPanelChestsUIHandler.ShowChestWithTrigger(chest.pfId, "tokenChest");
					matchPanelChestsUIHandler.SetTokensChestsText(localizationId);
				}
			}
		}

		protected void OpenChestCallBack(bool result, List<ItemInstance> items, Metrica.CurrencyCategory commonCategory, int count)
		{
			OpenChestPanel.BaseOpenChestCallBack(result, items, null, commonCategory);

			if (result)
			{
				// The stored count is changed only when the server reports success.
				TokensChestsController.Instance.UpdateUserChestsCount(chest.id, count);
			}
		}


		public bool IsReady()
		{
			return chest != null && chest.currentCount > 0;
		}


		public TokensChestVisualInfo GetTokensChestVisualInfo()
		{
			if (chest == null)
			{
				// A Percent of -1 marks that no chest was found.
				return new TokensChestVisualInfo()
				{
					Percent = -1f
				};
			}

			return new TokensChestVisualInfo {
				Percent = (float)chest.currentProgress / (float)chest.cost,
				CurrentValue = chest.currentProgress,
				CostValue = chest.cost
			};
		}
	}


	public class TokensChestVisualInfo
	{
		public float Percent;
		public int CurrentValue;
		public int CostValue;
	}
}
