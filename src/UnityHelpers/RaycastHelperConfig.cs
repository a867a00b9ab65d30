/*
 * Asset created from the Configs menu that holds two inspector-set layer masks, exposed as int
 * bitmasks: a base mask for raycast shooting and a mask for ground detection in movement.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace UnityHelpers {
	[System.Serializable]
	[CreateAssetMenu(fileName = "RaycastHelperConfig", menuName = "Configs/OtherConfigs/RaycastHelperConfig")]
	public class RaycastHelperConfig : ScriptableObject {
		public int FireBaseMask {
			get { return fireBaseMask.value; }
		}

		public int MovementGrowndMask {
			get { return movementGrowndMask.value; }
		}

		[SerializeField, UsedImplicitly, Tooltip("Базовая маска для стрельбы рейкастами.")] private LayerMask fireBaseMask;
		[SerializeField, UsedImplicitly, Tooltip("Маска для мувемента, определения земли.")] private LayerMask movementGrowndMask;
	}
}
