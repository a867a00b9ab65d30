/*
 * Panel that can refresh its shown content from new recommendation details.
 */
namespace UI.UGUI.Recommendations
{
    public interface IUpdatedRecommendationPanel<in TRecommendationDetails>
        where TRecommendationDetails : IRecommendationDetails
    {
        void UpdatePanel(TRecommendationDetails details);
    }
}
