namespace Assets.Scripts.UI.MiniMap.ActionArea
{
    /// <summary>
    /// Minimap action area of an in-game bonus.
    /// </summary>
    public class UIMinimapBonusActionArea : UIMinimapActionArea
    {
    }
}
