/*
 * Declares an aspect that toggles a status bar and holds a combinable hide-health flag.
 */
using Core.CombineValue;

namespace Core.GameLogic.Aspects.HealthAspects
{
    public interface IHealthVisualAspect : IAspect, IReleasable
    {
        void SetStatusBarState(bool state);
        CombineBoolValue HideHealthModoficator { get; set; }
    }
}
