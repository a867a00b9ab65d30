/*
 * Yes/no check, set up as an asset, that must pass before a recommendation shows.
 */
using UnityEngine;

namespace UI.UGUI.Recommendations {
	public abstract class RecommendationConditionConfig : ScriptableObject {
		public abstract bool ConditionPerformed();
	}
}
