/*
 * Panel that displays recommendation details, contravariant in their type, and raises an event
 * when it closes.
 */
using System;

namespace UI.UGUI.Recommendations
{
    public interface IRecommendationPanel<in TRecommendationDetails>
        where TRecommendationDetails:IRecommendationDetails
    {
        void ShowPanel(TRecommendationDetails details);
        event Action OnRecommendationPanelClosed;
    }
}
