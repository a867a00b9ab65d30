/*
 * Builds the shared recommendation list from panel configurations and sorts it by priority.
 */
using System.Collections.Generic;

namespace UI.UGUI.Recommendations {
    public static class RecommendationExtensions {
        /// <summary>
        /// Clears the list first. Then, for every panel info, it casts each non-null config asset,
        /// initializes it with that panel and adds it. Null entries are skipped.
        /// </summary>
        public static void InitializeRecommendations(this List<IRecommendation<IRecommendationDetails>> targetList, RecommendationPanelInfo[] panelInfos) {
            targetList.Clear();
            foreach (var panelInfo in panelInfos) {
                foreach (IRecommendation<IRecommendationDetails> recommendation in panelInfo.RecomendationConfigs) {
                    if (recommendation != null) {
                        recommendation.Initialize(panelInfo.RecomendationPanel);
                        targetList.Add(recommendation);
                    }
                }
            }
        }
        public static void SortRecommendations(this List<IRecommendation<IRecommendationDetails>> targetList) {
            // Sorts by ascending Priority, so lower values come first. List.Sort is unstable, so
            // recommendations with equal priority may change order.
            targetList.Sort((recommendation1, recommendation2) => {
                if (recommendation1.Priority > recommendation2.Priority) {
                    return 1;
                }
                else if (recommendation1.Priority < recommendation2.Priority) {
                    return -1;
                }
                return 0;
            });
        }
    }
}
