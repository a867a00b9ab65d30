/*
 * Holds a serialized ChestType and exposes it through IChestType for reading and changing.
 */
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    public class ChestUIBtnType : MonoBehaviour, IChestType
    {
        [SerializeField] private ChestType chestType;

        public ChestType ChestType
        {
            get { return chestType; }
            set { chestType = value; }
        }
    }
}
