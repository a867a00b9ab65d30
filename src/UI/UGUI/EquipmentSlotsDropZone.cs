using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// A zone of the equipment slots where a dragged button may be dropped; each kind of zone sets
    /// its type on waking.
    /// </summary>
    public class EquipmentSlotsDropZone : MonoBehaviour
    {
        protected ZoneType zoneType;
    }
}
