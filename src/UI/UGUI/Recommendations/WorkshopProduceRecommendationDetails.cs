/*
 * Workshop produce details: ShowOption picks which view to open. The message and button text are
 * fixed, and there is no speed-up item.
 */
namespace UI.UGUI.Recommendations {
	public class WorkshopProduceRecommendationDetails : IRecommendationDetails 
	{
		public WorkshopShowOption ShowOption { get; set; }

		public string RecommendationLocalization
		{
			get {
				return Localization.Get("workshop_craft_item_notification_message");
			}
		}

		public string ButtonLocalization
		{
			get {
				return Localization.Get("workshop_produce");
			}
		}

		public string SpeedUpItemId
		{
			get { return null; }
		}
	}
}
