using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.Configs.Visual;
using UnityEngine;

namespace Core.Visual
{
    /// <summary>
    /// The look of a hat: the visual parts put on the character's body.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "HatSkinConfig", menuName = "Configs/Clothes/HatSkinConfig")]
    public class HatSkinConfig : UnionConfig
    {
        public VisualPartBaseConfig[] HatParts;
    }
}
