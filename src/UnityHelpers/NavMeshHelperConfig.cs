/*
 * Asset created from the Configs menu that holds four NavMeshArea values set in the inspector:
 * default, team 0, team 1 and fly. Each value is exposed as the plain int stored in the matching
 * NavMeshArea.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace UnityHelpers {
	[System.Serializable]
	[CreateAssetMenu(fileName = "NavMeshHelperConfig", menuName = "Configs/OtherConfigs/NavMeshHelperConfig")]
	public class NavMeshHelperConfig : ScriptableObject {
		public int DefaultMask {
			get { return defaultMask.Value; }
		}

		public int Team0Mask {
			get { return team0Mask.Value; }
		}

		public int Team1Mask {
			get { return team1Mask.Value; }
		}

		public int FlyMask {
			get { return flyMask.Value; }
		}

		[SerializeField] private NavMeshArea defaultMask;
		[SerializeField] private NavMeshArea team0Mask;
		[SerializeField] private NavMeshArea team1Mask;
		[SerializeField] private NavMeshArea flyMask;
	}
}
