/*
 * Disables the Button found alongside the first ChestUIHandler in this object's children. Enabling
 * the object triggers an attempt, and failed attempts repeat each frame.
 */
using JetBrains.Annotations;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

public class BackButtonDisabler : MonoBehaviour
{
	private bool disabled;
	private ChestUIHandler previousHandler;

	[UsedImplicitly]
	private void OnEnable()
	{
		disabled = TryBlockButton();
	}

	[UsedImplicitly]
	private void OnDisable()
	{
		disabled = false;
	}

	[UsedImplicitly]
	private void Update()
	{
		if (!disabled)
		{
			disabled = TryBlockButton();
		}
	}
	
	private bool TryBlockButton()
	{
		var chest = GetComponentInChildren<ChestUIHandler>();

		// Skipping the chest handled last time means a re-enable with the same chest reports
		// failure, so Update keeps polling until a different chest appears.
		if ((chest == null) || (chest == previousHandler))
		{
			return false;
		}

		var backButton = chest.gameObject.GetComponent<Button>();

		if (backButton == null)
		{
			return false;
		}
			
		backButton.enabled = false;
		previousHandler = chest;

		return true;
	}
}
