using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Visual
{
    /// <summary>
    /// A hat, a clothes item equipped by its PlayFab id; DefaultHat holds its look (a character
    /// may override it).
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "HatConfig", menuName = "Configs/Clothes/HatConfig")]
    public class HatConfig : ClothesConfig
    {
        [SerializeField]
        private string playFabId;

        public override string PlayFabId => playFabId;

        public HatSkinConfig DefaultHat;
    }
}
