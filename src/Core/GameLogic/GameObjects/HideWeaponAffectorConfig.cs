/*
 * Configures an affector that hides weapons on the client and has no settings of its own.
 * CreateAffector passes both this config and the owner to a new HideWeaponAffector.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "HideWeaponAffector", menuName = "Configs/AffectorsConfigs/Other/HideWeaponAffector")]
    [SerializeConfigInfo("аффектор, который на клиенте прячет пушки")]
    public class HideWeaponAffectorConfig : AffectorConfig
    {
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new HideWeaponAffector(this, owner);
        }
    }
}
