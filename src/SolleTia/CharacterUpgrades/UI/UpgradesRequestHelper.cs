/*
 * Wraps the PlayFab CloudScript calls behind the upgrade screen: starting an upgrade, finishing it
 * for money, finishing it at once, lowering a level and buying chips. Each method builds an
 * ExecuteCloudScriptRequest, sends it and reads the returned JSON "status". On success it
 * refreshes user data or inventory before calling onFinish. On a bad status or a PlayFab error it
 * shows the shared error block with a localized or raw error text and calls onFinish directly.
 * Initialize must supply the error block and text first; in the shown code nothing else assigns
 * them.
 */
using System;
using Core.Metrica;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.Configs;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace SolleTia.CharacterUpgrades.UI
{
	public class UpgradesRequestHelper
	{
		/// <summary>
		/// The class is not a MonoBehaviour, so these references come from Initialize.
		/// </summary>
		[SerializeField] private GameObject playFabErrorBlock;
		[SerializeField] private Text playFabErrorText;

		public void Initialize(GameObject errorBlock, Text errorText)
		{
			playFabErrorBlock = errorBlock;
			playFabErrorText = errorText;
		}

		public void BeginLearnCharacteristics(string characteristicName, string selectedCharacterName, Action onFinish)
		{
			// Every request here uses the same SpecificRevision value, so all calls stay on one
			// server script version.
			ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
			{
				FunctionName = "StartCharacterUpgrade",
				FunctionParameter = new
				{
					chipName = characteristicName,
					selectedCharacter = selectedCharacterName
				},
				SpecificRevision = 847
			};

			Action<ExecuteCloudScriptResult> onSuccess = result =>
			{
				try
				{
					// Only a JSON object whose status is exactly "OK" counts as success; any other
					// result goes to the error branch.
					if (result.FunctionResult is JsonObject jsonResult && jsonResult.ContainsKey("status") && jsonResult["status"].ToString() == "OK")
					{
						// Обновляем баланс, т.к. чипсы покупаются за валюту

						PlayFabUserInfoCtrl.UpdateUserInfo(callBack: b => onFinish?.Invoke());

						// The report uses local levels read right after the refresh starts. With
						// current level -1 it reports level 1 and the cost at index 0.
						Metrica.ReportEventUpgradeHero(selectedCharacterName, characteristicName, PlayFabUpgradeCharacteristicsCtrl.Instance.CharactersUpgrades[selectedCharacterName].characteristics[characteristicName].GetCurrentLevel() + 2, ChipsUpgradeSystem.ChipsCharacteristicsCosts[PlayFabUpgradeCharacteristicsCtrl.Instance.CharactersUpgrades[selectedCharacterName].characteristics[characteristicName].GetCurrentLevel() + 1]);
					}
					else
					{
						playFabErrorBlock.gameObject.SetActive(true);
						playFabErrorText.text = global::UI.UGUI.Localization.Get("ErrorOnUpgrade");
						onFinish?.Invoke();
					}
				}
				catch (Exception e)
				{
					// The exception is logged, and onFinish still runs so the caller is released.
					Core.Debug.LogError(e);
					onFinish?.Invoke();
				}
			};

			// Shows PlayFab's own error text rather than a localized message, then calls onFinish
			// before logging.
			Action<PlayFabError> onError = error =>
			{
				playFabErrorBlock.gameObject.SetActive(true);
				playFabErrorText.text = error.ToString();
				onFinish?.Invoke();
				Core.Debug.LogError(error);
			};

			PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError);
		}

		public void FinishCharacteristicsLearningByMoney(string characteristicName, string selectedCharacterName, Action onFinish)
		{
			var request = new ExecuteCloudScriptRequest
			{
				FunctionName = "FinishMoneyUpgrade",
				FunctionParameter = new
				{
					upgradeId = $"{characteristicName}_{selectedCharacterName}",
					upgradeType = "upgrades",
				},
				SpecificRevision = 847
			};

			Action<ExecuteCloudScriptResult> onSuccess = result =>
			{
				try
				{
					if (result.FunctionResult is JsonObject jsonResult && jsonResult.ContainsKey("status") && jsonResult["status"].ToString() == "OK")
					{
						// onFinish waits for the user info refresh so callers see the updated
						// balance and upgrade state.
						PlayFabUserInfoCtrl.UpdateUserInfo(callBack: b => onFinish?.Invoke());
					}
					else
					{
						playFabErrorBlock.gameObject.SetActive(true);
						playFabErrorText.text = global::UI.UGUI.Localization.Get("ErrorOnFinishUpgradeByMoneys");
						onFinish?.Invoke();
					}
				}
				catch (Exception e)
				{
					Core.Debug.LogError(e);
					onFinish?.Invoke();
				}
			};

			Action<PlayFabError> onError = error =>
			{
				playFabErrorBlock.gameObject.SetActive(true);
				playFabErrorText.text = error.ToString();
				onFinish?.Invoke();
				Core.Debug.LogError(error);
			};

			PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError);
		}

		public void DecreaseCharacteristicsLevel(string characteristicName, string selectedCharacterName, Action onFinish)
		{
			var request = new ExecuteCloudScriptRequest
			{
				FunctionName = "DecreaseCharacteristics",
				FunctionParameter = new
				{
					chipName = characteristicName,
					selectedCharacter = selectedCharacterName
				},
				SpecificRevision = 847
			};

			Action<ExecuteCloudScriptResult> onSuccess = result =>
			{
				try
				{
					if (result.FunctionResult is JsonObject jsonResult && jsonResult.ContainsKey("status") && jsonResult["status"].ToString() == "OK")
					{
						PlayFabUserInfoCtrl.UpdateUserInfo(callBack: b => onFinish?.Invoke());
						// The decrease report uses the current local level and the negated cost at
						// that index. At level 3 it reports level 3 and minus the cost at index 3.
						Metrica.ReportEventUpgradeHero(selectedCharacterName, characteristicName,
							PlayFabUpgradeCharacteristicsCtrl.Instance.CharactersUpgrades[selectedCharacterName]
								.characteristics[characteristicName].GetCurrentLevel(),
							-ChipsUpgradeSystem.ChipsCharacteristicsCosts[
								PlayFabUpgradeCharacteristicsCtrl.Instance.CharactersUpgrades[selectedCharacterName]
									.characteristics[characteristicName].GetCurrentLevel()]
						);
					}
					else
					{
						playFabErrorBlock.gameObject.SetActive(true);
						playFabErrorText.text = global::UI.UGUI.Localization.Get("ErrorOnUpgrade");
						onFinish?.Invoke();
					}
				}
				catch
				{
					// Exceptions are dropped without logging here, but onFinish still runs.
					onFinish?.Invoke();
				}
			};

			Action<PlayFabError> onError = error =>
			{
				playFabErrorBlock.gameObject.SetActive(true);
				playFabErrorText.text = error.ToString();
				onFinish?.Invoke();
				Core.Debug.LogError(error);
			};

			PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError);
		}

		public void BuyChips(string chipName, int chipsCount, bool withDiscount, Action onFinish)
		{
			var request = new ExecuteCloudScriptRequest
			{
				FunctionName = "buyChips",
				FunctionParameter = new
				{
					chip_name = chipName,
					chips_count = chipsCount,
					isDiscount = withDiscount,
				},
				SpecificRevision = 847
			};

			Action<ExecuteCloudScriptResult> onSuccess = result =>
			{
				try
				{
					// The chip purchase accepts either "Success" or "OK" as its status, unlike the
					// other calls.
					if (result.FunctionResult is JsonObject jsonResult && jsonResult.ContainsKey("status")
						&& (jsonResult["status"].ToString() == "Success" || jsonResult["status"].ToString() == "OK"))
					{
						// The "money" field holds JSON text that is parsed again to read
						// BalanceChange, which is then applied to the "MO" currency locally.
						int balanceChange = Convert.ToInt32(JsonWrapper.DeserializeObject<JsonObject>(jsonResult["money"].ToString())["BalanceChange"]);
						PlayFabUserInfoCtrl.UpdateCurrency("MO", balanceChange);

						// If the local item count cannot be changed, the whole inventory is
						// reloaded, and onFinish runs after that load. The return keeps the shared
						// onFinish below from running a second time.
						if (!PlayFabInventoryCtrl.ChangeItemsCount(chipName, chipsCount))
						{
							PlayFabInventoryCtrl.UpdateInventory(b => onFinish?.Invoke());
							return;
						}
					}
					else
					{
						playFabErrorBlock.gameObject.SetActive(true);
						playFabErrorText.text = global::UI.UGUI.Localization.Get("ErrorOnUpgrade");
					}

					// Reached after a successful local count change or after the error branch has
					// shown its message.
					onFinish?.Invoke();
				}
				catch
				{
					onFinish?.Invoke();
				}
			};

			Action<PlayFabError> onError = error =>
			{
				playFabErrorBlock.gameObject.SetActive(true);
				playFabErrorText.text = error.ToString();
				onFinish?.Invoke();
				Core.Debug.LogError(error);
			};

			PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError);
		}

		public void ImmediatelyUpgradeCharacteristics(string characteristicName, string selectedCharacterName, Action onFinish)
		{
			var request = new ExecuteCloudScriptRequest
			{
				FunctionName = "ImmediateFinishUpgradeByMoney",
				FunctionParameter = new
				{
                    upgradeId = $"{characteristicName}_{selectedCharacterName}",
                    upgradeType = "upgrades",
                    selectedCharacter = selectedCharacterName
                },
				SpecificRevision = 847
			};

			Action<ExecuteCloudScriptResult> onSuccess = result =>
			{
				try
				{
					if (result.FunctionResult is JsonObject jsonResult && jsonResult.ContainsKey("status") && jsonResult["status"].ToString() == "OK")
					{
						PlayFabUserInfoCtrl.UpdateUserInfo(callBack: b => onFinish?.Invoke());
					}
					else
					{
						playFabErrorBlock.gameObject.SetActive(true);
						playFabErrorText.text = global::UI.UGUI.Localization.Get("ErrorOnFinishUpgradeByMoneys");
						onFinish?.Invoke();
					}
				}
				catch (Exception e)
				{
					Core.Debug.LogError(e);
					onFinish?.Invoke();
				}
			};

			Action<PlayFabError> onError = error =>
			{
				playFabErrorBlock.gameObject.SetActive(true);
				playFabErrorText.text = error.ToString();
				onFinish?.Invoke();
				Core.Debug.LogError(error);
			};
			PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError);
		}
	}
}
