/*
 * Shop groups; Clothes is 0, Other is 1, and None is set apart at 11.
 */
namespace UI.UGUI
{
    public enum ShopGroup
    {
        Clothes,
        Other,
        None = 11,
    }
}
