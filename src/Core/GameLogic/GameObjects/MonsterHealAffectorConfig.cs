/*
 * Configures an affector that heals monsters and has no settings of its own beyond AffectorConfig.
 * CreateAffector passes this config to a new MonsterHealAffector.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "MonsterHealAffectorConfig", menuName = "Configs/AffectorsConfigs/MonstersAffectors/MonsterHealAffectorConfig")]
    [SerializeConfigInfo("Аффектор лечащий монстров")]
    public class MonsterHealAffectorConfig : AffectorConfig
    {
        protected override IAffector CreateAffector(IGameObject target)
        {
            return new MonsterHealAffector(this);
        }
    }
}
