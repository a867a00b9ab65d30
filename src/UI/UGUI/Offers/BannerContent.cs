/*
 * Serializable kinds of content a banner can show.
 */
using System;

namespace UI.UGUI.Offers
{
    [Serializable]
    public enum BannerContent
    {
        Premium,
        Bills,
        Chips,
        Characters,
        Skins
    }
}
