/*
 * Pairs a morph game object config with the icon sprite shown while morphed.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Assets.Scripts.UI.AffectorsVisual
{
    [Serializable]
    internal class CharacterMorphConfigWithSprite
    {
        public GameObjectConfig MorphConfig;
        public Sprite ElementSprite;
    }
}
