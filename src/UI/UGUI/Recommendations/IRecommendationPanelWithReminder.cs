/*
 * Panel that may give a screen point for a reminder; a null result means none.
 */
using UnityEngine;

namespace UI.UGUI.Recommendations
{
    public interface IRecommendationPanelWithReminder<in TRecommendationDetails>
        where TRecommendationDetails : IRecommendationDetails
    {
        Vector2? GetReminderScreenPoint(TRecommendationDetails details);
    }
}
