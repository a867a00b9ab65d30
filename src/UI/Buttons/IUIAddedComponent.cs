namespace UI.Buttons
{
    /// <summary>
    /// A behaviour added straight onto a button's GameObject (click, drag, drop), bound by Init.
    /// </summary>
    public interface IUIAddedComponent : IUIComponent
    {
    }
}
