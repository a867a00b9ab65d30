/*
 * Slot helpers: toggling slot button crosses, never shown on unique slots, and counting filled
 * slots.
 */
using System.Collections.Generic;
using UI.Buttons;

namespace UI.UGUI
{
	public static class EquipmentSlotExtensions
	{
		public static void SetActiveCross(this EquipmentSlot slot, bool value)
		{
			if (slot == null || !slot.Filled)
				return;

			var crossComponent = slot.Button?.GetUIComponent<UISlotCrossComponent>();
			// Unique slots always receive false, so their cross stays hidden.
			crossComponent?.SetActiveCross(value && !slot.UniqueSlot);
		}

		public static void SetActiveCross(this IEnumerable<EquipmentSlot> slots, bool value)
		{
			if (slots == null)
				return;

			foreach (var slot in slots)
				slot.SetActiveCross(value);
		}

		public static int CountOfFilled(this IEnumerable<EquipmentSlot> slots)
		{
			if (slots == null)
				return 0;

			int result = 0;
			foreach (var slot in slots)
				if (slot?.Filled ?? false)
					result++;
			return result;
		}
	}
}
