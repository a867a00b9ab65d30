/*
 * Parameterless callback signature for a buy tap.
 */
namespace UI.UGUI
{
    public delegate void OnTapBuyPressed();
}
