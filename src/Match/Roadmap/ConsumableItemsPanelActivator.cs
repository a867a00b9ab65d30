using System.Collections.Generic;
using UI.UGUI;
using UnityEngine;

namespace Match.Roadmap
{
    /// <summary>
    /// The consumable slots shown on the local player's lobby slot: they show the consumables of
    /// the current equipment whenever the activator is shown.
    /// </summary>
    public class ConsumableItemsPanelActivator : MonoBehaviour
    {
        [SerializeField] private List<EquipmentSlot> slots = new List<EquipmentSlot>();

        private void OnEnable()
        {
            var consumables = EquipmentManager.ConsumableItems;
            for (int i = 0; i < slots.Count; i++)
            {
                if (consumables == null || consumables.Length <= i || string.IsNullOrEmpty(consumables[i]))
                {
                    slots[i].Clear();
                    continue;
                }
                slots[i].AssignSlot(consumables[i]);
            }
        }
    }
}
