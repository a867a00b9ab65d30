/*
 * Groups colours for capture states and for positive or negative water fill and outline;
 * [Serializable] lets Unity show and save them inline in the inspector.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Progress
{
    [Serializable]
    public class WaterTickColors
    {
        public Color allyCapturedColor = Color.green;
        public Color enemyCapturedColor = Color.red;
        public Color notCapturedColor = Color.white;
        public Color waterPositiveColor = Color.blue;
        public Color waterNegativeColor = Color.red;
        public Color waterOutlinePositiveColor = Color.blue;
        public Color waterOutlineNegativeColor = Color.red;
    }
}
