/*
 * Weapon selection grid that adds nothing to EquipmentSelectorGrid.
 */
namespace UI.UGUI
{
	public class EquipmentSelectorWeaponsSelection : EquipmentSelectorGrid
	{
	}
}
