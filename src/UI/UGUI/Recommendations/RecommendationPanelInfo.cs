/*
 * Inspector pairing of one panel object with the recommendation assets shown through it.
 */
using UnityEngine;

namespace UI.UGUI.Recommendations
{
	[System.Serializable]
	public class RecommendationPanelInfo
	{
		[SerializeField]
		public GameObject RecomendationPanel;
		public ScriptableObject[] RecomendationConfigs;
	}
}
