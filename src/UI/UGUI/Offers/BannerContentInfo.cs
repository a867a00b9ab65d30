/*
 * Serializable link between a banner content kind and the Image that represents it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI.Offers
{
    [Serializable]
    public struct BannerContentInfo
    {
        [SerializeField]
        public BannerContent contentType;
        [SerializeField]
        public Image targetImage;
    }
}
