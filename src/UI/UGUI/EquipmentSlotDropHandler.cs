/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace UI.UGUI
{
	public class EquipmentSlotDropHandler : MonoBehaviour
	{

	}
}
