/*
 * Recommendation with a priority, a shown flag and covariant details. It is initialized with a
 * target panel, checked with CanShowRecommendation, and shown with a callback run when its panel
 * closes.
 */
using System;
using UnityEngine;

namespace UI.UGUI.Recommendations
{
    public interface IRecommendation<out TRecommendationDetails>
        where TRecommendationDetails : IRecommendationDetails
    {
        int Priority { get; }
        bool Showed { get; set; }
        TRecommendationDetails RecommendationDetails { get; }
        void Initialize(GameObject targetPanel);
        bool CanShowRecommendation();
        void ShowRecommendation(Action onRecommendationPanelClosed);
        void UpdateTargetPanel();
    }
}
