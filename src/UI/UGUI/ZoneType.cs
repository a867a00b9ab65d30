/*
 * Zone kinds: an abilities zone or a common zone.
 */
namespace UI.UGUI
{
    public enum ZoneType
    {
        AbilitiesZone,
        CommonZone
    }
}
