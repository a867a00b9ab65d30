/*
 * Drop zone that sets its type to the common zone in Awake.
 */
namespace UI.UGUI
{
	public class EquipmentSlotsCommonDropZone : EquipmentSlotsDropZone
	{
		void Awake()
		{
			zoneType = ZoneType.CommonZone;
		}
	}
}
