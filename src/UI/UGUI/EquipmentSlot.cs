/*
 * One serializable equipment slot holding at most one slot button under its slot object.
 * AssignSlot replaces the button, Clear releases it, and clicks on non-unique slots are forwarded
 * to the observer.
 */
using System;
using SolleTia.BackEnd;
using UI.Buttons;
using UnityEngine;

namespace UI.UGUI
{

	[Serializable]
	public class EquipmentSlot
	{
		public interface IEquipmentSlotObserver
		{
			Action<EquipmentSlot> OnClickSlot { get; set; }
		}

		#region Public properties

		public IEquipmentSlotObserver Observer { get; set; }

		public bool Filled => Button != null;

		public IUIButton Button { get; private set; }

		public bool UniqueSlot => unique;

		/// <summary>
		/// Unique slots always count as forbidden; premium-dependent slots only while the user
		/// lacks premium.
		/// </summary>
		public bool IsSlotForbidden => unique || (isDependOnPremium && !PlayFabPremiumCtrl.UserHasPremium());
		#endregion

		#region Inspector data

		[SerializeField] public GameObject slot;
		[SerializeField] private bool unique;
		[SerializeField] private GameObject selectedWeaponIndicator;

		private bool selection;

		[SerializeField]
		private bool isDependOnPremium;

		[SerializeField]
		private GameObject forbiddenElementObject;

		#endregion

		public void DrawElement()
		{
			if(forbiddenElementObject != null)
			{
				// The forbidden marker follows premium status only when this method is called
				// again.
				forbiddenElementObject.SetActive(isDependOnPremium && !PlayFabPremiumCtrl.UserHasPremium());
			}

		}

		public void SetActiveWeaponIndicator(bool active)
		{
			if (selectedWeaponIndicator)
				selectedWeaponIndicator.SetActive(active);
		}

		public void AssignSlot(string buttonId)
		{
			// Reassigning the same id keeps the existing button instead of rebuilding it.
			if (Button?.Id == buttonId)
				return;

			Clear();

			Button = UIFactory.Buttons.CreateButton(new ButtonCreationSettings(ButtonCreationType.SlotButton, buttonId), slot);
			// Only the newly created button is subscribed; Clear has already released the old one.
			Button.OnClick += OnClick;
		}

		public void Clear()
		{
			UIFactory.Buttons.ReleaseButton(Button);
			// Nulling the reference makes Filled false.
			Button = null;
		}

		private void OnClick(IUIButton button)
		{
			// Clicks on unique slots never reach the observer.
			if (unique)
				return;
			Observer?.OnClickSlot?.Invoke(this);
		}

	}
}
