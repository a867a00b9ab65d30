/*
 * Reuses EquipmentSelectorGrid unchanged, adding no members of its own.
 */
namespace UI.UGUI
{
    using UnityEngine;

    public class EquipmentSelectorAbilitiesSelection : EquipmentSelectorGrid
    {
    }
}
