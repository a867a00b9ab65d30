/*
 * Serializable pair of an Image and the Sprite for its background.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Buttons
{
    [Serializable]
    public struct RankOption
    {
        public Image backImage;
        public Sprite backSprite;
    }
}
