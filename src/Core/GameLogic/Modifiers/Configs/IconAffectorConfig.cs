using System;
using UnityEngine;

namespace Core.GameLogic.Modifiers.Configs
{
    /// <summary>
    /// The icon of an affector shown over a character; icons are grouped by the sprite's name.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "IconAffectorConfig", menuName = "Configs/AffectorConfigs/IconAffectorConfig")]
    public class IconAffectorConfig : ScriptableObject
    {
        public Sprite IconAffector;
    }
}
