using System;
using UI.UGUI;
using UnityEngine;

namespace UI.Buttons
{
    /// <summary>
    /// Pairs a GraphicState with the colour its graphics are faded to.
    /// </summary>
    [Serializable]
    public class ColorsConfiguration
    {
        /// <summary>
        /// Состояние для которого будет применена, достижка указанного цвета
        /// </summary>
        [SerializeField] public GraphicState GraphicState;

        /// <summary>
        /// Достижимый цвет состояния
        /// </summary>
        [SerializeField] public Color Color = Color.white;
    }
}
