/*
 * Chooses between a single activate-or-deactivate action and performing both actions.
 */
namespace UI.UGUI
{
    public enum ActivateOption
    {
        OnlyActivateOrDeactivate,
        BothActions
    }
}
