using Core.GameLogic;
using Core.GameLogic.Aspects;

namespace Assets.Scripts.UI.AffectorsVisual
{
    /// <summary>
    /// Shows the affectors of the unit that the owner controls in the HUD affector block.
    /// </summary>
    public interface IPlayersAffectorsVisualAspect : IAspect, IReleasable
    {
    }
}
