/*
 * Serializable progress threshold in percent, with the images and text tied to it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    [Serializable]
    internal struct MinerProgress
    {
        public int ProgressPercent;
        public Image[] activateImages;
        public Text activatedText;
    }
}
