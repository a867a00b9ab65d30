/*
 * Declares TowerUIHandler, a UIHandler subclass that adds no members.
 */
namespace UI.UGUI
{
    public class TowerUIHandler : UIHandler
    {
    }
}
