/*
 * Serializable pairing of a team color type with the Color to show for it.
 */
using System;
using Core.GameLogic.Behaviours;
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    [Serializable]
    public class UIMinimapIndicatorColor
    {
        public IndicatorTeamColorType teamColorType;
        public Color color;
    }
}
