/*
 * Keyboard-driven component whose Update sends PlayFab CloudScript calls: G starts a character
 * upgrade, H finishes an upgrade by paying, and J finishes one by time. Each method builds an
 * ExecuteCloudScriptRequest with a function name and an anonymous parameter object, then hands it
 * to PlayFabClientAPI.ExecuteCloudScript. Both the function result and any error message are
 * logged through Debug.LogError. All argument values here are fixed strings.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.ClientMigration.RequestHelpers
{
	public class ItemsUpgradesHelper : MonoBehaviour
	{
		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.G))
			{
				StartCharacterUpgrade("Life", "Character-Armorer");
			}

			// H and J pass "Life" as abilityName and "upgrades" as abilityType, not the defaults.
			if (Input.GetKeyDown(KeyCode.H))
			{
				FinishUpgradeWithMoney("Life", "upgrades");
			}

			if (Input.GetKeyDown(KeyCode.J))
			{
				FinishUpgradeByTime("Life", "upgrades");
			}
		}

		private void StartCharacterUpgrade(string upgName = "Life", string charName = "Character-Armorer")
		{
			// The anonymous object's property names become the argument fields the CloudScript
			// function receives, so renaming a property changes what the server sees.
			var request = new ExecuteCloudScriptRequest
			{
				FunctionName = "StartCharacterUpgrade",
				FunctionParameter = new { upgName = upgName, charName = charName },
			};

			// The success callback calls ToString on FunctionResult, and both outcomes are logged
			// at error level.
			Action<ExecuteCloudScriptResult> successCallback = result => { Debug.LogError(result.FunctionResult.ToString()); };
			Action<PlayFabError> failCallback = (error) => { Debug.LogError(error.ErrorMessage); };

			// The call returns at once; the result comes only through the callbacks and is not
			// stored.
			PlayFabClientAPI.ExecuteCloudScript(request, successCallback, failCallback);
		}

		/// <summary>
		/// Same request pattern, calling "StartUpgrade" with an ability name and type.
		/// </summary>
		private void StartUpgrade(string abilityName = "ability_impulse_stun", string abilityType = "abilities")
		{
			var request = new ExecuteCloudScriptRequest
			{
				FunctionName = "StartUpgrade",
				FunctionParameter = new { abilityName = abilityName, abilityType = abilityType },
			};

			Action<ExecuteCloudScriptResult> successCallback = result => { Debug.LogError(result.FunctionResult.ToString()); };
			Action<PlayFabError> failCallback = (error) => { Debug.LogError(error.ErrorMessage); };

			PlayFabClientAPI.ExecuteCloudScript(request, successCallback, failCallback);
		}

		/// <summary>
		/// Sends the "FinishMoneyUpgrade" function with the same ability name and type fields.
		/// </summary>
		private void FinishUpgradeWithMoney(string abilityName = "ability_impulse_stun", string abilityType = "abilities")
		{
			var request = new ExecuteCloudScriptRequest
			{
				FunctionName = "FinishMoneyUpgrade",
				FunctionParameter = new { abilityName = abilityName, abilityType = abilityType },
			};

			Action<ExecuteCloudScriptResult> successCallback = result => { Debug.LogError(result.FunctionResult.ToString()); };
			Action<PlayFabError> failCallback = (error) => { Debug.LogError(error.ErrorMessage); };

			PlayFabClientAPI.ExecuteCloudScript(request, successCallback, failCallback);
		}

		/// <summary>
		/// Sends the "FinishUpgrade" function; only the function name differs from the money
		/// variant.
		/// </summary>
		private void FinishUpgradeByTime(string abilityName = "ability_impulse_stun", string abilityType = "abilities")
		{
			var request = new ExecuteCloudScriptRequest
			{
				FunctionName = "FinishUpgrade",
				FunctionParameter = new { abilityName = abilityName, abilityType = abilityType },
			};

			Action<ExecuteCloudScriptResult> successCallback = result => { Debug.LogError(result.FunctionResult.ToString()); };
			Action<PlayFabError> failCallback = (error) => { Debug.LogError(error.ErrorMessage); };

			PlayFabClientAPI.ExecuteCloudScript(request, successCallback, failCallback);
		}
	}
}
