using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Perks
{
    /// <summary>
    /// A perk that can be put on a gun (see GunConfig.GunPerks); an inventory item by its PlayFab
    /// id.
    /// </summary>
    [System.Serializable]
    public class BaseGunPerkConfig : UnionConfig, IPlayfabIdConfig
    {
        [SerializeField]
        private string playFabId;

        public string PlayFabId => playFabId;
    }
}
