/*
 * Picks which localized text is meant: the title or the description.
 */
namespace UI.Buttons
{
	public enum LocalizationType
	{
		Title = 0, 
		Description = 1
	}
}
