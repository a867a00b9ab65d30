/*
 * Contract with one method that configures a given IUIButton.
 */
namespace UI.Buttons
{
    public interface IButtonsBuilder
    {
        void ConfigureButton(IUIButton createdButton);
    }
}
