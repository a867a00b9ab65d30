/*
 * Data for a recommendation: localization for its text and button, and a speed-up item id.
 */
namespace UI.UGUI.Recommendations
{
    public interface IRecommendationDetails
    {
        string RecommendationLocalization { get; }
        string ButtonLocalization { get; }
        string SpeedUpItemId { get; }
    }
}
